using System;
using System.Collections.Generic;
using UnityEngine;
using UserMessages;

/// <summary>
/// Менеджер окон сообщений
/// </summary>
public class ManagerUserMessages : MonoSingleton<ManagerUserMessages>
{
	/// <summary>
	/// Ссылка на обычное окно, отоборажающие сообщения
	/// </summary>
	[SerializeField]
	private UIUserDialogMessage m_UIUserDialogMessagePanel;
	/// <summary>
	/// Ссылка на верхнее окно, отоборажающие сообщения
	/// </summary>
	[SerializeField]
	private UIUserDialogMessage m_UIUserTopDialogMessagePanel;
	/// <summary>
	/// Ссылка на окно, отоборажающие подсказки
	/// </summary>
	[SerializeField]
	private UIUserDialogMessage m_UIUserHintMessagePanel;
	/// <summary>
	/// Ссылка на окно, отоборажающие предложения
	/// </summary>
	[SerializeField]
	private UIUserOfferMessage m_UIUserOfferMessagePanel;

	/// <summary>
	/// Список окон сообщений
	/// </summary>
	private Dictionary<int, Node> m_UIMessageElems = new Dictionary<int, Node>(5);

	/// <summary>
	/// Эвент на перед и после показа сообщения
	/// </summary>
	public static event Action<ManagerUserMessages.TypeOrderShowMessage, UserMessages.TypeUserMessage> ShowMessage;

	/// <summary>
	/// Ордер для эвента
	/// </summary>
	public enum TypeOrderShowMessage
	{
		Before,
		After,
	}

	/// <summary>
	/// Эвент на кнопки
	/// </summary>
	public static event Action<UserMessages.TypeUserMessage, TypeButton> ButtonsStatus;

	#region API

	/// <summary>
	/// Показать сообщение
	/// </summary>
	/// <param name="prmts">Параметры</param>
	public static void Static_SetMessage(UserMessages.DefaultUserMessageParams prmts)
	{
		if(Can)
		{
			m_I.SetMessage(prmts);
		}
	}

	/// <summary>
	/// Убрать все окна сообщений
	/// </summary>
	public static void HideAll()
	{
		if(Can)
		{
			m_I.AllDeactiveUI();
		}
	}

	/// <summary>
	/// Убрать окно сообщения определенного типа
	/// </summary>
	/// <param name="typeMessage">Тип окна сообщения</param>
	public static void Hide(UserMessages.TypeUserMessage typeMessage)
	{
		if(Can)
		{
			m_I.DeactiveUI(typeMessage);
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Старт компонента
	/// </summary>
	private void Start()
	{
		InitUI();
	}

	protected override void Destroy()
	{
		InitUICallback(false);
		ShowMessage = null;
		ButtonsStatus = null;
	}

	/// <summary>
	/// Добавить окно сообщения для создания обьекта и работой с ним
	/// </summary>
	/// <param name="elem">UI объект окна сообщения</param>
	private void AddUIElement(UIUserMessageElement elem)
	{
		if(elem == null)
		{
			return;
		}
		TypeUserMessage type = elem.TypeMessage;
		if(!m_UIMessageElems.ContainsKey((int)type))
		{
			Node node = new Node();
			node.UI = elem;
			m_UIMessageElems.Add((int)type, node);
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Добавить или установить последнее сообщение
	/// </summary>
	/// <param name="last">Сообщение</param>
	/// <param name="add">Состояние операции: true - добавить, false - установить</param>
	private void AddRemoveLastMessage(DefaultUserMessageParams last, bool add)
	{
		if(last == null)
		{
			return;
		}
		TypeUserMessage type = last.TypeMessage;
		Node node;
		if(m_UIMessageElems.TryGetValue((int)type, out node))
		{
			node.LastMessage = add ? last : null;
		}
	}

	/// <summary>
	/// Получить последнее сообщение
	/// </summary>
	/// <param name="typeMessage">Тип окна сообщения</param>
	/// <returns>Сообщение</returns>
	private DefaultUserMessageParams GetLastMessage(TypeUserMessage typeMessage)
	{
		TypeUserMessage type = typeMessage;
		Node node;
		if(m_UIMessageElems.TryGetValue((int)type, out node))
		{
			return node.LastMessage;
		}
		return null;
	}

	/// <summary>
	/// Инициализация UI
	/// </summary>
	private void InitUI()
	{
		AddUIElement(m_UIUserDialogMessagePanel);
		AddUIElement(m_UIUserTopDialogMessagePanel);
		AddUIElement(m_UIUserHintMessagePanel);
		AddUIElement(m_UIUserOfferMessagePanel);
		InitUICallback(true);
	}

	/// <summary>
	/// Инициализация колбеков кнопок UI
	/// </summary>
	/// <param name="state">Состояние: true - подписать, false - отписать</param>
	private void InitUICallback(bool state)
	{
		if(m_UIUserDialogMessagePanel) m_UIUserDialogMessagePanel.ButtonStatus -= this.OnButtonsStatus;
		if(m_UIUserTopDialogMessagePanel) m_UIUserTopDialogMessagePanel.ButtonStatus -= this.OnButtonsStatus;
		if(m_UIUserHintMessagePanel) m_UIUserHintMessagePanel.ButtonStatus -= this.OnButtonsStatus;
		if(m_UIUserOfferMessagePanel) m_UIUserOfferMessagePanel.ButtonStatus -= this.OnButtonsStatus;
		if(state)
		{
			if(m_UIUserDialogMessagePanel) m_UIUserDialogMessagePanel.ButtonStatus += this.OnButtonsStatus;
			if(m_UIUserTopDialogMessagePanel) m_UIUserTopDialogMessagePanel.ButtonStatus += this.OnButtonsStatus;
			if(m_UIUserHintMessagePanel) m_UIUserHintMessagePanel.ButtonStatus += this.OnButtonsStatus;
			if(m_UIUserOfferMessagePanel) m_UIUserOfferMessagePanel.ButtonStatus += this.OnButtonsStatus;
		}
	}

	/// <summary>
	/// Установить сообщение (тип окна, текст и тд)
	/// </summary>
	/// <param name="prmts">Параметры</param>
	private void SetMessage(DefaultUserMessageParams prmts)
	{
		if(prmts == null) return;
		//если этого делать не будет то возможно будет биться юзер. интерфейс
		if(prmts.OnAccept == null && prmts.OnCancel == null) return;

		if(!Show(prmts)) return;
		this.OnButtonsStatus(prmts.TypeMessage, TypeButton.Abandoned);
		AddRemoveLastMessage(prmts, true);
	}

	private void CallShowMessageEvent(TypeOrderShowMessage order, TypeUserMessage type)
	{
		if(ShowMessage != null)
		{
			ShowMessage(order, type);
		}
	}

	/// <summary>
	/// Деактивировать все окна сообщений
	/// </summary>
	private void AllDeactiveUI()
	{
		foreach(Node node in m_UIMessageElems.Values)
		{
			this.DeactiveGoUI(node.UI.TypeMessage, (node.UI as MonoBehaviour).gameObject);
		}
	}

	/// <summary>
	/// Деактивировать объект
	/// </summary>
	/// <param name="type">Тип неактивного обьекта</param>
	/// <param name="go">Полученный объект гейм обьекта</param>
	private void DeactiveGoUI(TypeUserMessage type, GameObject go)
	{
		if(go != null)
		{
			if(go.activeSelf)
			{
				go.SetActive(false);
				this.OnButtonsStatus(type, TypeButton.Abandoned);
			}
		}
	}

	/// <summary>
	/// Деактивировать объект
	/// </summary>
	/// <param name="type">Тип объекта</param>
	private void DeactiveUI(TypeUserMessage type)
	{
		Node node;
		if(m_UIMessageElems.TryGetValue((int)type, out node))
		{
			this.DeactiveGoUI(type, (node.UI as MonoBehaviour).gameObject);
		}
	}

	/// <summary>
	/// Показать панельку сообщения
	/// </summary>
	/// <param name="prmts"></param>
	/// <returns>Состояние операции</returns>
	private bool Show(DefaultUserMessageParams prmts)
	{
		TypeUserMessage type = prmts.TypeMessage;
		Node node;
		bool state = m_UIMessageElems.TryGetValue((int)type, out node);
		if(state)
		{
			this.CallShowMessageEvent(TypeOrderShowMessage.Before, type);
			state = node.UI != null;
			if(state)
			{
				state = node.UI.SetParameters(prmts.GetUIParams());
				if(state)
				{
					this.CallShowMessageEvent(TypeOrderShowMessage.After, type);
				}
			}
		}

		return state;
	}

	/// <summary>
	/// Обработчик эвента для окна
	/// </summary>
	/// <param name="status">Тип события</param>
	private void OnButtonsStatus(TypeUserMessage typeMessage, TypeButton status)
	{
		DefaultUserMessageParams lastMessage = GetLastMessage(typeMessage);
		if(lastMessage == null) return;
		/*Делаем так чтобы этот тот же самый метод не оборватился при вызове коллбека из прошлого сообщения
		 * полезно если в одном коллбэке мы вызываем новое сообщение
		 */
		AddRemoveLastMessage(lastMessage, false);
		
		Action tempAccept = lastMessage.OnAccept;
		Action tempCancel = lastMessage.OnCancel;

		switch(status)
		{
			case TypeButton.Accept:
				if(tempAccept != null) tempAccept();
				break;
			case TypeButton.Cancel:
				if(tempCancel != null) tempCancel();
				break;
			case TypeButton.Error:
				if(tempCancel != null) tempCancel();
				break;
			case TypeButton.Exit:
				if(tempCancel != null) tempCancel();
				break;
			default:
				if(tempCancel != null) tempCancel();
				break;
		}
		if(ButtonsStatus != null)
		{
			ButtonsStatus(typeMessage, status);
		}
	}

	#endregion


	private class Node
	{
		public UIUserMessageElement UI;
		public DefaultUserMessageParams LastMessage;
	}
}
