/*
 * Checks the SimpleJSON parser that reads the server's files. Absent keys and out-of-range indices
 * read as null or 0 instead of throwing, numbers parse with the invariant culture even under
 * de-DE, string escapes decode, and malformed or trailing text throws FormatException.
 */
using System;
using System.Globalization;
using SimpleJSON;
using Xunit;

public class JsonTests
{
	[Fact]
	public void ReadsNestedValuesAndMissingOnesAsNullAndZero()
	{
		// The text mixes CRLF, tab and LF whitespace, and all of it must be skipped.
		JSONNode node = JSON.Parse("{\r\n\t\"Features\": [ { \"Data\": \"1110011\", \"On\": true, \"Off\": null } ],\n \"Empty\": [], \"Obj\": {} }");

		int version = node["Features"][0]["Data"];
		Assert.Equal(1110011, version);
		Assert.Equal(JSONNodeType.Boolean, node["Features"][0]["On"].Tag);
		Assert.Null((string)node["Features"][0]["Off"]);
		Assert.Null((string)node["Features"][0]["sku"]);
		Assert.Equal(0, node["Features"][3]["Data"].AsInt);
		Assert.Equal(0, node["Missing"]["Deeper"][1].AsInt);
		Assert.Equal(0, (node["Empty"] as JSONArray).Count);
		Assert.Null(node["Obj"] as JSONArray);
	}

	[Fact]
	public void NumbersReadWithTheInvariantCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			JSONNode node = JSON.Parse("{\"x\": \"-0.2\", \"n\": -1.5e2, \"i\": 53}");
			// The string "-0.2" reads as 0 for an int and -0.2 for a float. Under de-DE, "." would
			// otherwise count as a group separator.
			Assert.Equal(0, node["x"].AsInt);
			Assert.Equal(-0.2f, node["x"].AsFloat);
			Assert.Equal(-150f, node["n"].AsFloat);
			Assert.Equal("53", (string)node["i"]);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ReadsStringEscapes()
	{
		Assert.Equal("a\"b\\c/\n\tA", (string)JSON.Parse("[\"a\\\"b\\\\c\\/\\n\\t\\u0041\"]")[0]);
	}

	[Theory]
	[InlineData("{\"a\": }")]
	[InlineData("[1, 2")]
	[InlineData("{\"a\": 1} x")]
	public void MalformedTextThrows(string text)
	{
		// An unfinished value, an unclosed array and text after the root value all throw.
		Assert.Throws<FormatException>(() => JSON.Parse(text));
	}
}
