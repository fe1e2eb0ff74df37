// Stand-in for the JSONObject library the game scripts use to read server replies.
// A plain stand-in built on System.Text.Json, written from the callers; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

/// <summary>
/// A parsed JSON value: null, bool, number, string, array or object. Lookups that miss (absent key,
/// index out of range, wrong kind) return a JSON null object, never C# null. A JSON null object
/// compares equal (==) to C# null, so both "data == null" and "data.IsNull" hold for a failed reply.
/// </summary>
public class JSONObject
{
	private enum Kind { Null, Bool, Number, String, Array, Object }

	private Kind kind;
	private string text;
	private double number;
	private bool boolean;
	private readonly List<string> fieldKeys = new List<string>();
	private readonly List<JSONObject> values = new List<JSONObject>();

	private JSONObject() { kind = Kind.Null; }

	/// <summary>Parses JSON text. Empty or invalid text gives a JSON null object.</summary>
	public JSONObject(string json)
	{
		kind = Kind.Null;
		if (string.IsNullOrWhiteSpace(json))
			return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				CopyFrom(doc.RootElement);
		}
		catch (JsonException)
		{
			kind = Kind.Null;
			fieldKeys.Clear();
			values.Clear();
		}
	}

	public static JSONObject Create(string json) { return new JSONObject(json); }

	/// <summary>A fresh JSON null object on each access.</summary>
	public static JSONObject nullJO { get { return new JSONObject(); } }

	private static JSONObject FromElement(JsonElement e)
	{
		JSONObject o = new JSONObject();
		o.CopyFrom(e);
		return o;
	}

	private void CopyFrom(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				kind = Kind.Object;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					fieldKeys.Add(p.Name);
					values.Add(FromElement(p.Value));
				}
				break;
			case JsonValueKind.Array:
				kind = Kind.Array;
				foreach (JsonElement item in e.EnumerateArray())
					values.Add(FromElement(item));
				break;
			case JsonValueKind.String:
				kind = Kind.String;
				text = e.GetString();
				break;
			case JsonValueKind.Number:
				kind = Kind.Number;
				number = double.Parse(e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				kind = Kind.Bool;
				boolean = e.ValueKind == JsonValueKind.True;
				break;
			default:
				kind = Kind.Null;
				break;
		}
	}

	/// <summary>Object field by name; a JSON null object if absent or if this is not an object.</summary>
	public JSONObject this[string key]
	{
		get
		{
			if (kind == Kind.Object)
			{
				int i = fieldKeys.IndexOf(key);
				if (i >= 0) return values[i];
			}
			return new JSONObject();
		}
	}

	/// <summary>Array element (or an object's index-th field value); a JSON null object otherwise.</summary>
	public JSONObject this[int index]
	{
		get
		{
			if ((kind == Kind.Array || kind == Kind.Object) && index >= 0 && index < values.Count)
				return values[index];
			return new JSONObject();
		}
	}

	public int Count { get { return (kind == Kind.Array || kind == Kind.Object) ? values.Count : 0; } }

	public string str { get { return kind == Kind.String ? text : null; } }
	public float n { get { return kind == Kind.Number ? (float)number : 0f; } }
	public bool b { get { return kind == Kind.Bool && boolean; } }

	public bool IsNull { get { return kind == Kind.Null; } }
	public bool IsBool { get { return kind == Kind.Bool; } }
	public bool IsNumber { get { return kind == Kind.Number; } }
	public bool IsString { get { return kind == Kind.String; } }
	public bool IsArray { get { return kind == Kind.Array; } }
	public bool IsObject { get { return kind == Kind.Object; } }

	/// <summary>An object's keys in order (a copy; empty for other kinds).</summary>
	public List<string> keys { get { return kind == Kind.Object ? new List<string>(fieldKeys) : new List<string>(); } }

	/// <summary>Array elements or object field values in order (a copy; empty for other kinds).</summary>
	public List<JSONObject> list { get { return new List<JSONObject>(values); } }

	/// <summary>Compact JSON text. Numbers use the shortest invariant form: 1 -> "1", 0.18 -> "0.18".</summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	private void Write(StringBuilder sb)
	{
		switch (kind)
		{
			case Kind.Bool: sb.Append(boolean ? "true" : "false"); break;
			case Kind.Number: sb.Append(number.ToString("R", CultureInfo.InvariantCulture)); break;
			case Kind.String: WriteString(sb, text); break;
			case Kind.Array:
			case Kind.Object:
				sb.Append(kind == Kind.Array ? '[' : '{');
				for (int i = 0; i < values.Count; i++)
				{
					if (i > 0) sb.Append(',');
					if (kind == Kind.Object) { WriteString(sb, fieldKeys[i]); sb.Append(':'); }
					values[i].Write(sb);
				}
				sb.Append(kind == Kind.Array ? ']' : '}');
				break;
			default: sb.Append("null"); break;
		}
	}

	private static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}

	// A JSON null object equals C# null and any other JSON null; other objects compare by reference.
	public static bool operator ==(JSONObject a, JSONObject b)
	{
		bool aNull = ReferenceEquals(a, null) || a.kind == Kind.Null;
		bool bNull = ReferenceEquals(b, null) || b.kind == Kind.Null;
		if (aNull || bNull) return aNull && bNull;
		return ReferenceEquals(a, b);
	}

	public static bool operator !=(JSONObject a, JSONObject b) { return !(a == b); }

	public override bool Equals(object obj)
	{
		if (obj != null && !(obj is JSONObject)) return false;
		return this == (JSONObject)obj;
	}

	public override int GetHashCode() { return kind == Kind.Null ? 0 : RuntimeHelpers.GetHashCode(this); }
}
