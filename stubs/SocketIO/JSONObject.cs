// Replaces JSONObject (the JSON value class of the Unity socket.io client plugin): only a string value, as callers emit it.
namespace SocketIO
{
	public class JSONObject
	{
		readonly string str;

		JSONObject(string str)
		{
			this.str = str;
		}

		// A string value (callers pass the encrypted packet text), sent as a JSON string.
		public static JSONObject Create(string val)
		{
			return new JSONObject(val);
		}

		public override string ToString()
		{
			return str;
		}
	}
}
