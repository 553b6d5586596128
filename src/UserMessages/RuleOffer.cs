using System;
using System.Collections.Generic;

namespace UserMessages {
	/// <summary>
	/// Правило, которое описывает как, когда и что показывать.
	/// Правила запускаются по триггеру
	/// </summary>
	public class RuleOffer {
		public class Node {
			/// <summary>
			/// Время показа между текущим и последующим нодом
			/// </summary>
			public float Timer = 1F;
			/// <summary>
			/// Что нужно показать, какое сообщение
			/// </summary>
			public TypeUserMessage Type = TypeUserMessage.Default;
		}

		/// <summary>
		/// Триггер запускающий правило
		/// </summary>
		MyFuncBool m_Trigger;
		/// <summary>
		/// Тип предложения, к которому принадлежит данное правило 
		/// </summary>
		TypeOffer m_Type;
		/// <summary>
		/// Ноды, что нужно показать, и как
		/// </summary>
		List<Node> m_Nodes;
		int m_CurrentIndexNode;

		public RuleOffer(TypeOffer offer) : this(offer, 20, 20) { }
		public RuleOffer(TypeOffer offer, int capTriggers, int capNodes) {
			m_Trigger = new MyFuncBool(capTriggers);
			m_Nodes = new List<Node>(capNodes);
			m_Type = offer;
		}

		public TypeOffer Type { get { return m_Type; } }

		/// <summary>
		/// Добавить ноду в конец последовательности
		/// </summary>
		public void AddNode(Node node) {
			m_Nodes.Add(node);
		}

		/// <summary>
		/// Вставить ноду в указанное место
		/// </summary>
		public void InsertNode(int index, Node node) {
			if (index < 0) index = 0;
			if (index >= m_Nodes.Count) {
				m_Nodes.Add(node);
				return;
			}
			m_Nodes.Insert(index, node);
		}

		/// <summary>
		/// Удалить ноду из коллекции
		/// </summary>
		public void RemoveNode(Node node) {
			RemoveNode(m_Nodes.IndexOf(node));
		}

		/// <summary>
		/// Удалить по индексу
		/// </summary>
		public void RemoveNode(int index) {
			if (index < 0 || index >= m_Nodes.Count) return;
			m_Nodes.RemoveAt(index);
			if (index < m_CurrentIndexNode || m_CurrentIndexNode >= m_Nodes.Count) m_CurrentIndexNode--;
			if (m_CurrentIndexNode < 0) m_CurrentIndexNode = 0;
		}

		/// <summary>
		/// Устанавливает индекс текущей ноды
		/// </summary>
		public void SetCurrentIndex(int index) {
			if (index >= m_Nodes.Count) index = m_Nodes.Count - 1;
			if (index < 0) index = 0;
			m_CurrentIndexNode = index;
		}
		/// <summary>
		/// Получить индекс текущей ноды
		/// </summary>
		public int GetCurrentIndex() {
			return m_CurrentIndexNode;
		}
		/// <summary>
		/// Получить текущую ноду
		/// </summary>
		public Node GetCurrentNode() {
			return m_Nodes.Count > 0 ? m_Nodes[m_CurrentIndexNode] : null;
		}

		/// <summary>
		/// Проверить пришел ли триггер
		/// </summary>
		public bool Trigger { get { return (bool)m_Trigger; } }
		/// <summary>
		/// Добавить функцию триггера
		/// </summary>
		public event Func<bool> AddTrigger {
			add { m_Trigger += value; }
			remove { m_Trigger -= value; }
		}
	}
}
