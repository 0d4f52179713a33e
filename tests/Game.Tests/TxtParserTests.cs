/*
 * CTxtParser skips "//" lines and takes the first remaining line as column names, so two data rows
 * remain, read by column name.
 */
using System.IO;
using System.Text;
using Util;
using Xunit;

public class TxtParserTests
{
	[Fact]
	public void ReadsTabSeparatedTableSkippingCommentsAndHeader()
	{
		string text = "// ids of the items\nId\tName\tLev\n7\tSword\t12\n// disabled row\n9\tShield\t3\n";
		var parser = new CTxtParser();
		var rows = parser.Open(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text))), '\t');

		Assert.Equal(2, parser.Count);
		Assert.Equal((ushort)7, parser[0].ToUI16("Id"));
		Assert.Equal("Sword", parser[0].ToS("Name"));
		Assert.Equal(3, rows[1].ToI("Lev"));
	}
}
