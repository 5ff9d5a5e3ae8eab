/*
 * Checks the XML parser on a mixed document and on a mismatched closing tag, then checks the game
 * config. The config test decrypts the built config file with a wrong key and then the right one,
 * tells the two apart by captured error logs, and reads values through static getters.
 */
using System.Collections.Generic;
using System.IO;
using CalvoTra.DuelingBlades.Config;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The XML parser that all data goes through, and the game config it reads.
	/// </summary>
	public class XmlAndConfigTests
	{
		internal const string ConfigKey = "DEVCONFIGKEYFORTHELOCALSTANDIN01";

		[Fact]
		public void TheParserSkipsDeclarationAndCommentsAndReadsElementsAttributesEntitiesAndText()
		{
			XMLElement root = new XMLParser().Parse(
				"<?xml version=\"1.0\"?>\n<!-- data -->\n<root a=\"1 &amp; 2\">\n  <item id='3'/>\n  <name>Tom &lt;3&#33;</name>\n  <group><item id=\"4\"></item></group>\n</root>");

			Assert.Equal("root", root.value);
			Assert.Equal("1 & 2", root.AttributesMap["a"].value);
			// Whitespace between elements yields no text nodes, so the only children are item,
			// name and group.
			Assert.Equal(3, root.Children.Count);
			// GetChild finds the top-level item with id 3, not the nested one with id 4.
			Assert.Equal(3, root.GetChild("item").AttributesMap["id"].IntValue());
			Assert.Empty(root.GetChild("item").Children);
			Assert.Equal("Tom <3!", root.GetChild("name").Children[0].value);
			Assert.Equal(XMLNodeType.Text, root.GetChild("name").Children[0].type);
			XMLElement nested = root.GetChild("group").GetChild("item");
			Assert.Same(root.GetChild("group"), nested.Parent);
			Assert.Equal(4, nested.AttributesMap["id"].IntValue());
		}

		[Fact]
		public void TheParserRejectsAMismatchedClosingTag()
		{
			Assert.Throws<System.FormatException>(() => new XMLParser().Parse("<a><b></a>"));
		}

		[Fact]
		public void TheShippedConfigDecryptsWithItsKeyAndAWrongKeyIsLogged()
		{
			byte[] encrypted = File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Assets/Resources/Config/dev_config"));
			List<string> errors = new List<string>();
			// A wrong key shows up as an Error log rather than an exception, so Error messages are
			// collected here.
			Application.RegisterLogCallback((text, trace, type) => { if (type == LogType.Error) errors.Add(text); });
			try
			{
				new GameConfig(new XMLParser()).Initialize(encrypted, "WRONGKEYWRONGKEYWRONGKEYWRONGKEY");
				Assert.NotEmpty(errors);

				errors.Clear();
				new GameConfig(new XMLParser()).Initialize(encrypted, ConfigKey);
				Assert.Empty(errors);
			}
			finally
			{
				// Reset in finally so the callback does not outlive this test when an assertion
				// fails.
				Application.RegisterLogCallback(null);
			}
			// The getters are static, so they return what the last Initialize, the one with the
			// right key, stored.
			Assert.Equal("127.0.0.1", GameConfig.GetStringParam("SERVER_ADDRESS"));
			Assert.Equal(7777, GameConfig.GetIntParam("SERVER_PORT"));
			Assert.True(GameConfig.GetBoolParam("DEVELOPMENT_BUILD"));
			Assert.Equal(300000L, GameConfig.GetLongParam("MS_UNTIL_REFILL_AP"));
		}
	}
}
