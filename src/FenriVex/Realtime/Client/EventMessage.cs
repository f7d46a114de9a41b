using ExitGames.Client.Photon;
using Photon.Realtime;

namespace FenriVex.Realtime.Client
{
    /// <summary>
    /// An event waiting in PhotonClient's send queue; the sender thread passes these four values
    /// to PhotonNetwork.RaiseEvent.
    /// </summary>
    public class EventMessage
    {
        public byte eventCode;
        public object eventContent;
        public RaiseEventOptions raiseEventOptions;
        public SendOptions sendOptions;

        public EventMessage(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            this.eventCode = eventCode;
            this.eventContent = eventContent;
            this.raiseEventOptions = raiseEventOptions;
            this.sendOptions = sendOptions;
        }
    }
}
