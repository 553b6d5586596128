using System;

namespace UserMessages {
	/// <summary>
	/// Как происходит контроль за системой показа сообщений ?
	/// </summary>
	public class OfferControl : IOffer {
		/// <summary>
		/// Тип предложения
		/// </summary>
		TypeOffer m_TypeOffer;
		/// <summary>
		/// Дополнительный контроль на показ сообщения
		/// </summary>
		Func<bool> m_AdditionalLimited;

		string m_EventStr;
		string m_Description;
		/// <summary>
		/// Информация о том, как и что будет показано, непосредственно
		/// давать указание о том, что показать
		/// </summary>
		OfferInfo m_OfferInfo;
		/// <summary>
		/// Управляет интервалом между вызова сообщения данного типа
		/// </summary>
		Period m_Period;

		public OfferControl(TypeOffer TypeOffer, OfferInfo OfferInfo, Period Period,
			Func<bool> AdditionalLimited = null) {

			m_TypeOffer = TypeOffer;
			m_OfferInfo = OfferInfo;
			m_Period = Period;
			m_AdditionalLimited = AdditionalLimited;
		}

		public string Event { get { return m_EventStr; } }
		public string Description { get { return m_Description; } }
		public void AddEventStrings(string eventStr, string description) {
			m_EventStr = eventStr;
			m_Description = description;
		}

		/// <summary>
		/// Получить тип предложения
		/// </summary>
		public TypeOffer Type { get { return m_TypeOffer; } }
		/// <summary>
		/// Можно ли показать предложение
		/// </summary>
		public bool CanShow { get {
				return m_Period.CheckEnd() && (m_AdditionalLimited == null || m_AdditionalLimited());
			} }
		/// <summary>
		/// Куда показывается сообщение
		/// </summary>
		public ShowTypeOffer ShowType { get { return m_OfferInfo.m_ShowType; } }
		/// <summary>
		/// Какое сообщение показывается
		/// </summary>
		public TypeUserMessage MessageType { get { return m_OfferInfo.m_TypeMessage; } }

		/// <summary>
		/// Показать сообщение
		/// </summary>
		/// <param name="force">
		/// Показать без проверки условий на возможность показа
		/// По-умолчанию делается проверка
		/// </param>
		public bool Show(bool force = false) {
			if (force)
				return m_OfferInfo.Show();
			bool result = CanShow;
			if (result) {
				result = m_OfferInfo.Show();
				if (result)
					m_Period.Start();
			}
			return result;
		}
	}
}
