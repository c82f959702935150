// Replaces SocketIO.SocketIOEvent (the Unity socket.io client plugin): an event received, with its data as text.
namespace SocketIO
{
	public class SocketIOEvent
	{
		public string name { get; private set; }
		// The event's first argument: the string itself, or the JSON text of an object/array/number; null if none.
		public string strdata { get; private set; }

		public SocketIOEvent(string name, string strdata)
		{
			this.name = name;
			this.strdata = strdata;
		}
	}
}
