namespace UserMessages {
	/// <summary>
	/// Информации о том, как и какое сообщение вывести 
	/// </summary>
	public class OfferInfo {
		/// <summary>
		/// Место куда выводится сообщение
		/// </summary>
		public ShowTypeOffer m_ShowType;
		/// <summary>
		/// Тип сообщения
		/// </summary>
		public TypeUserMessage m_TypeMessage;
		/// <summary>
		/// Непосредственно то, что будет данное текствовое сообщение выводить
		/// </summary>
		public IShow ShowModule;

		public OfferInfo() { }

		public bool Show() {
			return ShowModule.Show(m_TypeMessage);
		}
	}
}
