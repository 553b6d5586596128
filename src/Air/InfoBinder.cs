/*
 * Connects one transmitter to one receiver by adding the receiver's UpdateInfo to the
 * transmitter's OnInfoUpdate event. The m_IsBindet flag makes Bind and UnBind idempotent.
 */
namespace Air
{
    public class InfoBinder<TInfo>
    {
        private ITransmitter<TInfo> m_Transmitter;
        private IReceiver<TInfo> m_Receiver;

        private bool m_IsBindet;
        
        public InfoBinder(ITransmitter<TInfo> transmitter, IReceiver<TInfo> receiver)
        {
            m_Transmitter = transmitter;
            m_Receiver = receiver;
        }

        public void Bind()
        {
            // Does nothing when already bound or when either side is null, so no duplicate handler
            // is added.
            if(m_IsBindet || m_Transmitter == null || m_Receiver == null) return;
            m_Transmitter.OnInfoUpdate += m_Receiver.UpdateInfo;
            m_IsBindet = true;
        }

        public void UnBind()
        {
            if(!m_IsBindet) return;
            m_Transmitter.OnInfoUpdate -= m_Receiver.UpdateInfo;
            m_IsBindet = false;
        }
    }
}
