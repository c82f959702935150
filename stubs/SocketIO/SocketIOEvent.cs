// Replaces SocketIO.SocketIOEvent (the Unity socket.io client plugin): an event received, with its data as text.
namespace SocketIO
{
	public class SocketIOEvent
	{
		// The event's first argument: the string itself, or the JSON text of an object/array/number; null if none.
		public string strdata { get; private set; }

		public SocketIOEvent(string strdata)
		{
			this.strdata = strdata;
		}
	}
}
