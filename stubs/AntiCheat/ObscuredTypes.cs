// Replaces CodeStage.AntiCheat.ObscuredTypes (Anti-Cheat Toolkit): numbers kept XOR-ed with a random per-instance key in memory.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	interface IObscured { object Plain { get; } }

	static class ObscuredKey
	{
		public static long Next() { return Random.Shared.NextInt64(long.MinValue, long.MaxValue) | 1; }
	}

	// Reads and writes the plain number, so [Serializable] data holding these types keeps working with JSON.
	public class ObscuredJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type t) { return typeof(IObscured).IsAssignableFrom(t); }

		public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
		{
			Type u = Nullable.GetUnderlyingType(t);
			if (reader.TokenType == JsonToken.Null)
				return u != null ? null : Activator.CreateInstance(t);
			t = u ?? t;
			Type plain = t.GetMethod("op_Implicit", new[] { t }).ReturnType;
			object raw = reader.Value is IConvertible ? reader.Value : reader.Value.ToString(); // a BigInteger past long
			object v = Convert.ChangeType(raw, plain, System.Globalization.CultureInfo.InvariantCulture);
			return t.GetMethod("op_Implicit", new[] { plain }).Invoke(null, new[] { v });
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((IObscured)value).Plain);
		}
	}

	/// <summary>
	/// Each type here holds only a key and the XOR-ed value, and offers only the implicit
	/// conversions, equality and ToString; the toolkit's obscured types also keep a fake plain copy
	/// that its cheating detector checks on read and expose their own encrypt and key-change
	/// methods, so no cheat detection happens with this stub.
	/// </summary>
	[Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredByte : IObscured, IEquatable<ObscuredByte>
	{
		byte key, hidden;
		ObscuredByte(byte v) { key = (byte)ObscuredKey.Next(); hidden = (byte)(v ^ key); }
		byte Value { get { return (byte)(hidden ^ key); } }
		object IObscured.Plain { get { return Value; } }
		public static implicit operator ObscuredByte(byte v) { return new ObscuredByte(v); }
		public static implicit operator byte(ObscuredByte o) { return o.Value; }
		public override string ToString() { return Value.ToString(); }
		public bool Equals(ObscuredByte o) { return Value == o.Value; }
		public override bool Equals(object o) { return o is ObscuredByte b && Equals(b); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	[Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredUShort : IObscured, IEquatable<ObscuredUShort>
	{
		ushort key, hidden;
		ObscuredUShort(ushort v) { key = (ushort)ObscuredKey.Next(); hidden = (ushort)(v ^ key); }
		ushort Value { get { return (ushort)(hidden ^ key); } }
		object IObscured.Plain { get { return Value; } }
		public static implicit operator ObscuredUShort(ushort v) { return new ObscuredUShort(v); }
		public static implicit operator ushort(ObscuredUShort o) { return o.Value; }
		public override string ToString() { return Value.ToString(); }
		public bool Equals(ObscuredUShort o) { return Value == o.Value; }
		public override bool Equals(object o) { return o is ObscuredUShort b && Equals(b); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	[Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredInt : IObscured, IEquatable<ObscuredInt>
	{
		int key, hidden;
		ObscuredInt(int v) { key = (int)ObscuredKey.Next(); hidden = v ^ key; }
		int Value { get { return hidden ^ key; } }
		object IObscured.Plain { get { return Value; } }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt o) { return o.Value; }
		public override string ToString() { return Value.ToString(); }
		public bool Equals(ObscuredInt o) { return Value == o.Value; }
		public override bool Equals(object o) { return o is ObscuredInt b && Equals(b); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	[Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredUInt : IObscured, IEquatable<ObscuredUInt>
	{
		uint key, hidden;
		ObscuredUInt(uint v) { key = (uint)ObscuredKey.Next(); hidden = v ^ key; }
		uint Value { get { return hidden ^ key; } }
		object IObscured.Plain { get { return Value; } }
		public static implicit operator ObscuredUInt(uint v) { return new ObscuredUInt(v); }
		public static implicit operator uint(ObscuredUInt o) { return o.Value; }
		public override string ToString() { return Value.ToString(); }
		public bool Equals(ObscuredUInt o) { return Value == o.Value; }
		public override bool Equals(object o) { return o is ObscuredUInt b && Equals(b); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	[Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredLong : IObscured, IEquatable<ObscuredLong>
	{
		long key, hidden;
		ObscuredLong(long v) { key = ObscuredKey.Next(); hidden = v ^ key; }
		long Value { get { return hidden ^ key; } }
		object IObscured.Plain { get { return Value; } }
		public static implicit operator ObscuredLong(long v) { return new ObscuredLong(v); }
		public static implicit operator long(ObscuredLong o) { return o.Value; }
		public override string ToString() { return Value.ToString(); }
		public bool Equals(ObscuredLong o) { return Value == o.Value; }
		public override bool Equals(object o) { return o is ObscuredLong b && Equals(b); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	[Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredULong : IObscured, IEquatable<ObscuredULong>
	{
		ulong key, hidden;
		ObscuredULong(ulong v) { key = (ulong)ObscuredKey.Next(); hidden = v ^ key; }
		ulong Value { get { return hidden ^ key; } }
		object IObscured.Plain { get { return Value; } }
		public static implicit operator ObscuredULong(ulong v) { return new ObscuredULong(v); }
		public static implicit operator ulong(ObscuredULong o) { return o.Value; }
		public override string ToString() { return Value.ToString(); }
		public bool Equals(ObscuredULong o) { return Value == o.Value; }
		public override bool Equals(object o) { return o is ObscuredULong b && Equals(b); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	// The float's bits are XOR-ed with the key.
	[Serializable, JsonConverter(typeof(ObscuredJsonConverter))]
	public struct ObscuredFloat : IObscured, IEquatable<ObscuredFloat>
	{
		int key, hidden;
		ObscuredFloat(float v) { key = (int)ObscuredKey.Next(); hidden = BitConverter.SingleToInt32Bits(v) ^ key; }
		float Value { get { return BitConverter.Int32BitsToSingle(hidden ^ key); } }
		object IObscured.Plain { get { return Value; } }
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
		public static implicit operator float(ObscuredFloat o) { return o.Value; }
		public override string ToString() { return Value.ToString(); }
		public bool Equals(ObscuredFloat o) { return Value.Equals(o.Value); }
		public override bool Equals(object o) { return o is ObscuredFloat b && Equals(b); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}
}
