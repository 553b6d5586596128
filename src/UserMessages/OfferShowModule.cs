using System;
using System.Collections.Generic;

namespace UserMessages {
	/// <summary>
	/// Вывод информации о предложении
	/// </summary>
	public class OfferShowModule : IShow{
		/// <summary>
		/// Показать сообщение
		/// </summary>
		public Action<DefaultUserMessageParams> ShowMessage;
		/// <summary>
		/// Список настроек сообщений. между типом настроек и типом сообщений - сответствие 1 к 1
		/// </summary>
		List<DefaultUserMessageParams> m_MessagesParams = new List<DefaultUserMessageParams>(5);

		/// <summary>
		/// Получение настроек сообщения, по типу сообщения. 
		/// Назначение данной функции: определить ссылку на настройку для того, что бы в будущем, возможно(а хотелось бы), можно будет
		/// перед показом сообщения отредактировать его содержимое. 
		/// </summary>
		bool GetParams(TypeUserMessage type, out DefaultUserMessageParams prmts) {
			for (int i = m_MessagesParams.Count - 1; i >= 0; i--) {
				if (m_MessagesParams[i].TypeMessage == type) {
					prmts = m_MessagesParams[i];
					return prmts != null;
				}
			}
			prmts = null;
			return false;
		}

		public bool Show(TypeUserMessage TypeMessage) {
			bool is_valid = ShowMessage != null;
			if (is_valid) {
				is_valid = GetParams(TypeMessage, out DefaultUserMessageParams prmts);
				if (is_valid) { ShowMessage(prmts); }
			}
			return is_valid;
		}

		/// <summary>
		/// Добавить настройки текстового сообщения
		/// </summary>
		public OfferShowModule Add(DefaultUserMessageParams prmts) {
			if (prmts == null) { return this; }
			TypeUserMessage type = prmts.TypeMessage;
			for (int i = m_MessagesParams.Count - 1; i >= 0; i--) {
				if (m_MessagesParams[i].TypeMessage == type) {
					// Если устанавливаем настройки второй раз, то перепишем старые данные
					m_MessagesParams[i] = prmts;
					return this;
				}
			}
			// Если добавляем свойства впервые можно не заботиться о очереди
			//  в очерёдности добавления все равно
			m_MessagesParams.Add(prmts);
			return this;
		}
	}
}
