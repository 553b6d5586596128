using System;

namespace UserMessages {
	/// <summary>
	/// Offer builder
	/// </summary>
	public class OffersBuilder {
		/// <summary>
		/// Создана ли объект предложения
		/// </summary>
		bool isBuild;

		TypeOffer type;
		ShowTypeOffer showType;
		TypeUserMessage messageType;
		OfferInfo info;
		OfferControl offer;
		Period period;
		Func<bool> additionalLimited;
		string m_EventStr, m_Description;

		public OffersBuilder() { }
		public OffersBuilder(TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType) {
			Init(type, showType, messageType);
		}

		/// <summary>
		/// Создан ли уже объект предложения
		/// </summary>
		public bool IsBuild { get { return isBuild; } }

		/// <summary>
		/// Задать параметры объекта
		/// </summary>
		public OffersBuilder Init(TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType) {
			this.type = type;
			this.showType = showType;
			this.messageType = messageType;
			Clear();
			return this;
		}
		/// <summary>
		/// Очистить данные и подготовиться к созданию нового предложения 
		/// </summary>
		public OffersBuilder Clear() {
			info = null;
			offer = null;
			period = null;
			additionalLimited = null;
			isBuild = false;
			m_EventStr = m_Description = null;
			return this;
		}

		public OffersBuilder AddEventStrings(string eventStr, string description) {
			m_EventStr = eventStr;
			m_Description = description;
			return this;
		}

		OffersBuilder MessageConsole() {
			return this;
		}

		/// <summary>
		/// Добавить объекту информацию о типе показа
		/// </summary>
		public OffersBuilder AddInfo(IShow showModule) {
			if (isBuild)
				return MessageConsole();
			info = new OfferInfo() {
				m_ShowType = showType,
				m_TypeMessage = messageType,
				ShowModule = showModule
			};
			return this;
		}

		/// <summary>
		/// Добавить объекту информацию о типе периода срабатывания
		/// </summary>
		public OffersBuilder AddPeriod(float periodTime) {
			if (isBuild)
				return MessageConsole();
			period = new Period(periodTime);
			return this;
		}

		/// <summary>
		/// Добавить объекту дополнительное ограничение на показ предложения
		/// </summary>
		public OffersBuilder AddLimited(Func<bool> func) {
			if (isBuild)
				return MessageConsole();
			additionalLimited = func;
			return this;
		}

		/// <summary>
		/// Сборка объект предложения
		/// </summary>
		public OfferControl Build() {
			if (isBuild)
				return offer;
			offer = new OfferControl(type, info, period, additionalLimited);
			offer.AddEventStrings(m_EventStr, m_Description);
			isBuild = true;
			return offer;
		}
	}
}
