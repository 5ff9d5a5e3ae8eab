/*
 * Serializable name and value pair for XML attributes, with helpers that parse the value text into
 * numbers, lists, enums and booleans.
 */
using System.Collections.Generic;

[System.Serializable]
public struct XMLAttribute
{
	public string name;
	public string value;

	public XMLAttribute (string name, string value)
	{
		this.name = name;
		this.value = value;
	}
	
	public XMLAttribute (string name)
	{
		this.name = name;
		// This constructor gives an attribute with an empty value.
		value = string.Empty;
	}
	
	public byte ByteValue ()
	{
		return byte.Parse(value);
	}
	
	public int IntValue ()
	{
		return int.Parse(value);
	}
	public List<int> IntListValue ()
	{
		List<int> returnList = new List<int>();
		// Splits on single spaces, so a doubled space yields an empty entry that int.Parse
		// rejects. "1 2 3" gives [1, 2, 3].
		string[] values = value.Split(' ');
		foreach (string val in values) {
			returnList.Add(int.Parse (val));
		}
		return returnList;
	}
	
	public long LongValue ()
	{
		return long.Parse(value);
	}
	
	public float FloatValue ()
	{
		// Invariant culture makes "1.5" parse the same on every locale; the other parsers use the
		// current culture.
		return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	public T EnumValue<T> ()
	{
		// Case-insensitive, so "left" matches a member named LEFT.
		return (T)System.Enum.Parse(typeof(T), value, true);
	}

	public bool BoolValue ()
	{
		return bool.Parse(value);
	}

	public override string ToString ()
	{
		return value;
	}
}
