/*
 * Reads JSON text into a tree of nodes and lets callers pull strings and numbers out of it.
 * JSON.Parse walks the text with one index passed by ref, recursing through ParseValue to build
 * JSONObject, JSONArray, JSONString, JSONNumber, JSONBool and JSONNull nodes. Lookups of a missing
 * key or index return the shared JSONNull.Missing instead of null, so chained reads such as
 * node["a"][0] do not throw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}
	
	public enum JSONNodeType
	{
		Array = 1,
		Object = 2,
		String = 3,
		Number = 4,
		NullValue = 5,
		Boolean = 6,
		None = 7
	}

	public abstract class JSONNode
	{
		public abstract JSONNodeType Tag { get; }

		// A missing key or index reads as a null string and as 0.
		public virtual JSONNode this[int aIndex] { get { return JSONNull.Missing; } }
		public virtual JSONNode this[string aKey] { get { return JSONNull.Missing; } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return null; } }

		public virtual double AsDouble
		{
			get
			{
				double v;
				// A null Value, text such as "abc", or an object all give 0.0; the invariant
				// culture makes "1.5" read as 1.5 whatever the device locale.
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}
		/// <summary>
		/// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
		/// </summary>
		public int AsInt { get { return (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }

		public static implicit operator string(JSONNode d)
		{
			// The null check covers a C# null reference; a missing key yields JSONNull.Missing,
			// which converts to null through its Value.
			return ReferenceEquals(d, null) ? null : d.Value;
		}
		public static implicit operator int(JSONNode d)
		{
			return ReferenceEquals(d, null) ? 0 : d.AsInt;
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
		public override JSONNode this[int aIndex]
		{
			// Negative or past-the-end indexes return the shared missing node rather than
			// throwing.
			get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : JSONNull.Missing; }
		}
		public override int Count { get { return m_List.Count; } }
		public void Add(JSONNode aItem) { m_List.Add(aItem); }
	}

	public class JSONObject : JSONNode
	{
		readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return aKey != null && m_Dict.TryGetValue(aKey, out node) ? node : JSONNull.Missing;
			}
		}
		public override int Count { get { return m_Dict.Count; } }
		/// <summary>
		/// Writing through the indexer means a repeated key replaces the earlier value:
		/// {"a":1,"a":2} holds "a" as 2 and Count is 1.
		/// </summary>
		public void Add(string aKey, JSONNode aItem) { m_Dict[aKey] = aItem; }
	}

	public class JSONString : JSONNode
	{
		readonly string m_Data;
		public JSONString(string aData) { m_Data = aData; }
		public override JSONNodeType Tag { get { return JSONNodeType.String; } }
		public override string Value { get { return m_Data; } }
	}

	public class JSONNumber : JSONNode
	{
		readonly double m_Data;
		public JSONNumber(double aData) { m_Data = aData; }
		public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
		/// <summary>
		/// Round-trip format with the invariant culture, so parsing Value again gives back the same
		/// double.
		/// </summary>
		public override string Value { get { return m_Data.ToString("R", CultureInfo.InvariantCulture); } }
		public override double AsDouble { get { return m_Data; } }
	}

	public class JSONBool : JSONNode
	{
		readonly bool m_Data;
		public JSONBool(bool aData) { m_Data = aData; }
		public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
		public override string Value { get { return m_Data ? "true" : "false"; } }
		/// <summary>
		/// Booleans read as 1 or 0, so AsInt of true is 1.
		/// </summary>
		public override double AsDouble { get { return m_Data ? 1.0 : 0.0; } }
	}

	public class JSONNull : JSONNode
	{
		/// <summary>
		/// Returned by every failed lookup; parsed null literals get their own JSONNull instances,
		/// so test Tag rather than comparing references with this field.
		/// </summary>
		public static readonly JSONNull Missing = new JSONNull();
		public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			// Every helper shares this index by reference and leaves it just past what it
			// consumed.
			int i = 0;
			JSONNode node = ParseValue(aJSON, ref i);
			// Only whitespace may follow the top-level value, so "1 2" throws at the 2.
			SkipWhiteSpace(aJSON, ref i);
			if (i < aJSON.Length)
				throw new FormatException("JSON Parse: unexpected '" + aJSON[i] + "' at " + i);
			return node;
		}

		static void SkipWhiteSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		static void Expect(string s, ref int i, char c)
		{
			SkipWhiteSpace(s, ref i);
			if (i >= s.Length || s[i] != c)
				throw new FormatException("JSON Parse: expected '" + c + "' at " + i);
			i++;
		}

		// After an item of an array or object: true at a comma, false at the closing bracket.
		static bool More(string s, ref int i, char close)
		{
			SkipWhiteSpace(s, ref i);
			if (i < s.Length && s[i] == ',')
			{
				i++;
				return true;
			}
			// Anything but a comma must be the closing bracket, so a missing comma or an unclosed
			// container throws here.
			Expect(s, ref i, close);
			return false;
		}

		static JSONNode ParseValue(string s, ref int i)
		{
			SkipWhiteSpace(s, ref i);
			if (i >= s.Length)
				throw new FormatException("JSON Parse: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				JSONObject obj = new JSONObject();
				i++;
				SkipWhiteSpace(s, ref i);
				// Handled up front because the do loop below always reads a key before checking
				// for the end.
				if (i < s.Length && s[i] == '}')
				{
					i++;
					return obj;
				}
				do
				{
					SkipWhiteSpace(s, ref i);
					string key = ParseString(s, ref i);
					Expect(s, ref i, ':');
					obj.Add(key, ParseValue(s, ref i));
				} while (More(s, ref i, '}'));
				return obj;
			}
			if (c == '[')
			{
				JSONArray array = new JSONArray();
				i++;
				SkipWhiteSpace(s, ref i);
				// Same early exit for an empty array, since the loop always parses one value
				// first.
				if (i < s.Length && s[i] == ']')
				{
					i++;
					return array;
				}
				do
				{
					array.Add(ParseValue(s, ref i));
				} while (More(s, ref i, ']'));
				return array;
			}
			if (c == '"')
				return new JSONString(ParseString(s, ref i));
			// Matched case-sensitively by ordinal comparison; only the literal's own characters
			// are consumed and anything after them is left for the caller to reject.
			foreach (string literal in new[] { "true", "false", "null" })
			{
				if (string.CompareOrdinal(s, i, literal, 0, literal.Length) == 0)
				{
					i += literal.Length;
					return literal == "null" ? (JSONNode)new JSONNull() : new JSONBool(literal == "true");
				}
			}
			int start = i;
			// Takes the longest run of number characters and lets double.TryParse judge it:
			// "-1.5e3" gives -1500, while "1-2" or an empty run from an unexpected letter fails
			// and throws.
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
				i++;
			double number;
			if (!double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				throw new FormatException("JSON Parse: unexpected '" + c + "' at " + start);
			return new JSONNumber(number);
		}

		static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (i < s.Length && s[i] != '"')
			{
				char c = s[i++];
				// A backslash as the final character of the input is kept as is.
				if (c != '\\' || i >= s.Length)
				{
					sb.Append(c);
					continue;
				}
				c = s[i++];
				switch (c)
				{
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
						i += 4;
						break;
					// Any other escaped character stands for itself, which covers \", \\ and \/.
					default: sb.Append(c); break;
				}
			}
			// Throws when the input ends before the closing quote.
			Expect(s, ref i, '"');
			return sb.ToString();
		}
	}
}
