using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// Packet encryption, JSON and small helpers. The game server decrypts with the same key.
public static class MUtil
{
	// AES-256 (CBC, PKCS7) key and IV of the game, derived from fixed phrases.
	static readonly byte[] aesKey = SHA256.HashData(Encoding.UTF8.GetBytes("renlano.fishing.packet.key"));
	static readonly byte[] aesIV = SHA256.HashData(Encoding.UTF8.GetBytes("renlano.fishing.packet.iv")).AsSpan(0, 16).ToArray();

	/// UTF-8 text -> AES-256 -> base64.
	public static string AESEncrypt256(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = aesKey;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aesIV));
		}
	}

	/// base64 -> AES-256 -> UTF-8 text.
	public static string Decrypt256(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = aesKey;
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), aesIV));
		}
	}

	public static string Serialize(object value)
	{
		return JsonConvert.SerializeObject(value);
	}

	public static T Deserialize<T>(string json)
	{
		return JsonFx.Json.JsonReader.Deserialize<T>(json);
	}

	/// A JSON object as a dictionary: objects are Dictionary<string, object>, arrays of objects Dictionary<string, object>[],
	/// other arrays object[], numbers long or double. Empty text gives an empty dictionary.
	public static Dictionary<string, object> GetDictionaryByJson(string json)
	{
		if (string.IsNullOrEmpty(json))
			return new Dictionary<string, object>();
		using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json)))
		{
			reader.DateParseHandling = DateParseHandling.None;
			return (Dictionary<string, object>)ToObject(JToken.ReadFrom(reader));
		}
	}

	static object ToObject(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Dictionary<string, object> dic = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties())
					dic[p.Name] = ToObject(p.Value);
				return dic;
			case JTokenType.Array:
				JArray array = (JArray)token;
				if (array.Count > 0 && array.All(t => t.Type == JTokenType.Object))
					return array.Select(t => (Dictionary<string, object>)ToObject(t)).ToArray();
				return array.Select(ToObject).ToArray();
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return ((JValue)token).Value;
		}
	}

	/// dic[key] converted to T (numbers and strings into each other, numbers into enums); missing, null or not convertible gives default(T).
	public static T SafeGetValue<T>(this Dictionary<string, object> dic, string key)
	{
		object value;
		if (dic == null || key == null || !dic.TryGetValue(key, out value) || value == null)
			return default(T);
		if (value is T)
			return (T)value;

		Type type = typeof(T);
		try
		{
			if (type.IsEnum)
				return (T)Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
			return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
		{
			return default(T);
		}
	}

	/// "RRGGBB" of a colour, as NGUI's [RRGGBB] colour tags take it.
	public static string ColorToHex(Color color)
	{
		return string.Format("{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
	}

	static int ToByte(float v)
	{
		return (int)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
	}

	public static void QuitGame()
	{
		Application.Quit();
	}
}
