/*
 * Tests GSeparTextDoc and GXmlFile. GSeparTextDoc reads a delimited text file, stored plain and
 * zipped, whose items are named "row;column" with zero-based indexes and a column separator of
 * "|". GXmlFile items are slash-separated element paths. Saving zipped and reading back keeps the
 * entry name and the exact bytes first read; out-of-range names give "" and malformed names give
 * null.
 */
using System.IO;
using System.Text;
using Telvovio.Support.DocumentEngine;
using Xunit;

public class TextAndXmlTests
{
    [Fact]
    public void ReadsDelimitedTextAndSavesTheBytesRead()
    {
        GSeparTextDoc oText = new GSeparTextDoc("data/text1250.txt");
        // Row 1, column 1 holds the name with its accented letters intact.
        Assert.Equal("Šťastný", oText.GetLastValue("1;1"));
        Assert.Equal("", oText.GetLastValue("1;2"));
        // GetValue takes the row and then the column, given either as an index or as its number in
        // a string.
        Assert.Equal("Plzeň", oText.GetValue(2, 3));
        Assert.Equal("x", oText.GetValue(2, "2"));
        // The file has three rows; row 0 has four columns, the most in the file.
        Assert.Equal(3, oText.RowCountLocal);
        Assert.Equal(4, oText.ColCountLocal(0));
        Assert.Equal(4, oText.MaxColCountLocal());
        Assert.Equal("|", oText.ColSeparatorLocal);
        string[] arNames = null;
        string[] arValues = null;
        // An empty group name with row 2 gives the column numbers as names and the four values of
        // that row.
        oText.GetLastRepeatingValuesRow("", 2, ref arNames, ref arValues);
        Assert.Equal(new[] { "0", "1", "2", "3" }, arNames);
        Assert.Equal(new[] { "2", "Žofie", "x", "Plzeň" }, arValues);

        string sFile = Path.GetTempFileName();
        oText.SaveToFile(true, "t.txt", sFile);
        GSeparTextDoc oZipped = new GSeparTextDoc(sFile);
        Assert.True(oZipped.IsSourceZipped);
        Assert.Equal("t.txt", oZipped.ZippedFileName);
        // Saving plain returns the same bytes as the source file.
        Assert.Equal(File.ReadAllBytes("data/text1250.txt"), ((MemoryStream)oZipped.SaveToStream(false, "")).ToArray());
        // A zipped source saved with no arguments stays zipped under t.txt.
        GSeparTextDoc oResaved = new GSeparTextDoc(oZipped.SaveToStream(), "");
        Assert.Equal("t.txt", oResaved.ZippedFileName);
        Assert.Equal("Šťastný", oResaved.GetLastValue("1;1"));
        File.Delete(sFile);

        // Release drops the rows, so the row count is 0 and a saved stream is empty.
        oText.Release();
        Assert.Equal(0, oText.RowCountLocal);
        Assert.Equal(0, oText.SaveToStream(false, "").Length);
    }

    [Fact]
    public void TextOutOfRangeGivesEmptyAndBadNameNull()
    {
        GSeparTextDoc oText = new GSeparTextDoc("data/text1250.zip");
        Assert.Equal("text1250.txt", oText.ZippedFileName);
        // With 3 rows and 4 columns, row 3 and column 4 are past the end and a negative row is out
        // of range too; each gives "".
        Assert.Equal("", oText.GetLastValue("3;0"));
        Assert.Equal("", oText.GetLastValue("0;4"));
        Assert.Equal("", oText.GetLastValue("-1;0"));
        // A name with no second part or with a third part is not a row;column pair and gives null.
        Assert.Null(oText.GetLastValue("1"));
        Assert.Null(oText.GetLastValue("1;2;3"));
    }

    [Fact]
    public void ReadsRowsBeyondInt16()
    {
        StringBuilder oBuilder = new StringBuilder();
        // 40000 rows go past 32767, the largest Int16, so reaching row 39999 shows that row
        // numbers are held in a wider type.
        for (int i = 0; i < 40000; i++)
        {
            oBuilder.Append(i).Append("|r\n");
        }
        GSeparTextDoc oText = new GSeparTextDoc(new MemoryStream(Encoding.ASCII.GetBytes(oBuilder.ToString())), "big.txt");
        Assert.Equal("39999", oText.GetLastValue("39999;0"));
    }

    [Fact]
    public void ReadsPlainXmlByPath()
    {
        GXmlFile oXml = new GXmlFile("data/plain.zip");
        Assert.True(oXml.IsSourceZipped);
        Assert.Equal("w", oXml.GetLastValue("cfg/c/d"));
        oXml = new GXmlFile("data/plain.xml");
        Assert.False(oXml.IsSourceZipped);
        Assert.Equal("text", oXml.GetLastValue("cfg/a"));
        Assert.Equal("text", oXml.GetValue(0, "cfg/a"));
        // cfg/c has a child d, and asking for cfg/c itself gives ""; a missing path also gives "",
        // as does a GXmlFile with nothing loaded.
        Assert.Equal("", oXml.GetLastValue("cfg/c"));
        Assert.Equal("", oXml.GetLastValue("cfg/x"));
        Assert.Equal("", new GXmlFile().GetLastValue("cfg/a"));
    }
}
