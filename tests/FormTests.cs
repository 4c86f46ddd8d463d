/*
 * Tests G602XmlForms on sample forms under data. It covers reading from a path, a zipped file and
 * a stream, values by version index and by item name or index, repeating groups, the fallback from
 * filled to initial data, writing values, and saving plain or zipped. form1.fo holds two versions,
 * with version 0 carrying the latest filled values. Tests that save write to temporary files and
 * delete them at the end.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Telvovio.Support.DocumentEngine;
using Xunit;

public class FormTests
{
    /// <summary>
    /// A signature whose Object holds a form with only model instance data and no filled data, used
    /// to check that SetValue creates the filled data node when a known item is written.
    /// </summary>
    private const string C_TEMPLATE_ONLY = "<dsig:Signature xmlns:dsig=\"http://www.w3.org/2000/09/xmldsig#\"><dsig:Object><fo:root xmlns:fo=\"http://www.w3.org/1999/XSL/Format\" xmlns:fm=\"http://software602.cz/forms\"><fm:formparams><fm:model><fm:instance><d:root xmlns:d=\"http://software602.cz/sample\"><d:name/></d:root></fm:instance></fm:model></fm:formparams></fo:root></dsig:Object></dsig:Signature>";

    /// <summary>
    /// Joins the ItemNames values with commas in the order the form lists them, so one assertion
    /// checks both the names and their order.
    /// </summary>
    private static string Names(G602XmlForms form)
    {
        return string.Join(",", form.ItemNames.Values);
    }

    [Fact]
    public void ReadsSheetFormFromFileAndZippedStream()
    {
        // Version 0 holds Eva and version 1 holds Adam; GetLastValue returns Eva, the value of
        // version 0.
        G602XmlForms oForm = new G602XmlForms("data/form1.fo");
        Assert.Equal("F-100", oForm.FormID);
        Assert.Equal("2026-12-01", oForm.FormDate);
        Assert.Equal(2, oForm.VersionItemList.Count);
        Assert.Equal("d:name,d:city,d:items/d:item/d:code,d:items/d:item/d:qty", Names(oForm));
        Assert.Equal("Eva", oForm.GetValue(0, "d:name"));
        Assert.Equal("Adam", oForm.GetValue(1, "d:name"));
        // Item index 2 is d:items/d:item/d:code in the ItemNames order above, and its first row in
        // version 0 holds A1.
        Assert.Equal("A1", oForm.GetValue(0, 2));
        Assert.Equal("Eva", oForm.GetLastValue("d:name"));
        Assert.Equal("2", oForm.GetFormAttribute("version"));
        Assert.Equal("order", oForm.GetDataRootAttribute("kind"));
        Assert.Equal("Adam", oForm.GetDataRootNode().InnerText);
        Assert.Equal(GDocCommon.DocumentTypes.S602Xml, oForm.FileType);

        using (Stream oZip = File.OpenRead("data/form1.zip"))
        {
            // The second argument becomes SourceFileName, and the form inside the archive is read
            // with the same values as from the plain file.
            G602XmlForms oZipped = new G602XmlForms(oZip, "in.zip");
            Assert.Equal("in.zip", oZipped.SourceFileName);
            Assert.Equal("F-100", oZipped.FormID);
            Assert.Equal("Eva", oZipped.GetValue(0, "d:name"));
        }
        // an Object without data after the nested version does not hide the filled data
        string sXml = File.ReadAllText("data/form1.fo").Replace("\n</dsig:Signature>", "<dsig:Object/></dsig:Signature>");
        Assert.Equal("Eva", new G602XmlForms(new MemoryStream(Encoding.UTF8.GetBytes(sXml)), "").GetValue(0, "d:name"));
    }

    [Fact]
    public void ReadsRootForm()
    {
        G602XmlForms oForm = new G602XmlForms("data/signed.fo");
        Assert.Equal("F-300", oForm.FormID);
        Assert.Equal("d:name,d:sum", Names(oForm));
        Assert.Equal("Eva", oForm.GetValue(0, "d:name"));
        Assert.Equal("120", oForm.GetLastValue("d:sum"));
        oForm.SetValue(0, "d:name", "Ida");
        Assert.Equal("Ida", oForm.GetValue(0, "d:name"));
        // The written value appears in XmlForm itself, under the last child of the document
        // element.
        Assert.Equal("Ida", oForm.XmlForm.DocumentElement.LastChild.FirstChild.FirstChild.InnerText);
    }

    [Fact]
    public void GetLastValueFallsBackToInitialDataWhenFilledValueIsEmpty()
    {
        G602XmlForms oForm = new G602XmlForms("data/form1.fo");
        // d:city is empty in the filled data of version 0, so GetValue gives "" while GetLastValue
        // falls back to Praha from the initial data.
        Assert.Equal("", oForm.GetValue(0, "d:city"));
        Assert.Equal("Praha", oForm.GetLastValue("d:city"));
        // An unknown item name gives "" from GetLastValue, but an item index past ItemNames gives
        // null from GetValue.
        Assert.Equal("", oForm.GetLastValue("d:missing"));
        Assert.Null(oForm.GetValue(0, 99));
    }

    [Fact]
    public void ReadsRepeatingGroup()
    {
        G602XmlForms oForm = new G602XmlForms("data/form1.fo");
        Assert.Equal(new[] { "A1", "B2" }, oForm.GetRepeatingValues(0, "d:items/d:item", "d:code"));
        Assert.Equal(new[] { "2", "5" }, oForm.GetLastRepeatingValues("d:items/d:item", "d:qty"));
        string[] arNames = null;
        string[] arValues = null;
        // Row 1 of the group; the names come back as full item paths, and the values follow in the
        // same order.
        oForm.GetRepeatingValuesRow(0, "d:items/d:item", 1, ref arNames, ref arValues);
        Assert.Equal(new[] { "d:items/d:item/d:code", "d:items/d:item/d:qty" }, arNames);
        Assert.Equal(new[] { "B2", "5" }, arValues);
        int iVersion = -1;
        // iVersion is set to the version that supplied the row, here 0.
        oForm.GetLastRepeatingValuesRow(ref iVersion, "d:items/d:item", 0, ref arNames, ref arValues);
        Assert.Equal(0, iVersion);
        Assert.Equal(new[] { "A1", "2" }, arValues);
        // A group path that matches nothing gives null rather than an empty array.
        Assert.Null(oForm.GetLastRepeatingValues("d:nothing", "d:code"));
    }

    [Fact]
    public void FillsAndSavesForm()
    {
        string sFile = Path.GetTempFileName();
        G602XmlForms oForm = new G602XmlForms("data/form1.fo");
        oForm.SetValue(0, "d:name", "Ida");
        // The overload without a version index writes d:city, and the reloaded file returns Brno
        // from GetLastValue.
        oForm.SetValue("d:city", "Brno");
        // false saves sFile unzipped, which the reloaded form shows with IsSourceZipped false.
        oForm.SaveToFile(false, "", sFile);
        G602XmlForms oSaved = new G602XmlForms(sFile);
        Assert.False(oSaved.IsSourceZipped);
        Assert.Equal("Ida", oSaved.GetValue(0, "d:name"));
        Assert.Equal("Brno", oSaved.GetLastValue("d:city"));

        // true zips the saved form under the entry name out.fo, which the reloaded form reports as
        // ZippedFileName.
        G602XmlForms oZipped = new G602XmlForms(oForm.SaveToStream(true, "out.fo"), "");
        Assert.True(oZipped.IsSourceZipped);
        Assert.Equal("out.fo", oZipped.ZippedFileName);
        Assert.Equal("Ida", oZipped.GetValue(0, "d:name"));
        File.Delete(sFile);
    }

    [Fact]
    public void SetValueRefusesUnknownNameAndCreatesMissingFilledData()
    {
        G602XmlForms oForm = new G602XmlForms(new MemoryStream(Encoding.UTF8.GetBytes(C_TEMPLATE_ONLY)), "");
        Assert.Equal("d:root", oForm.VersionItemList[0].DefaultInitialDataNode.Name);
        // d:other is not an item of the form, so nothing is written and no filled data node is
        // created.
        oForm.SetValue(0, "d:other", "x");
        Assert.Null(oForm.GetValueNode(0, "d:other"));
        Assert.Null(oForm.VersionItemList[0].FilledDataNode);
        // A known item creates the filled data node; the reloaded form shows both the value and
        // the node.
        oForm.SetValue(0, "d:name", "Ida");
        G602XmlForms oSaved = new G602XmlForms(oForm.SaveToStream(false, ""), "");
        Assert.Equal("Ida", oSaved.GetValue(0, "d:name"));
        Assert.NotNull(oSaved.VersionItemList[0].FilledDataNode);
    }

    [Fact]
    public void ZippedSourceIsSavedZippedUnderItsEntryName()
    {
        string sFile = Path.GetTempFileName();
        // Works on a copy because the parameterless SaveToFile below overwrites the file the form
        // was opened from.
        File.Copy("data/form1.zip", sFile, true);
        G602XmlForms oForm = new G602XmlForms(sFile);
        Assert.True(oForm.IsSourceZipped);
        Assert.Equal("form1.fo", oForm.ZippedFileName);
        // Without arguments, SaveToStream keeps the source's zip form and its original entry name.
        using (ZipArchive oArchive = new ZipArchive(oForm.SaveToStream()))
        {
            Assert.Equal("form1.fo", oArchive.Entries.Single().FullName);
        }
        oForm.SetValue(0, "d:name", "Ida");
        oForm.SaveToFile();
        G602XmlForms oSaved = new G602XmlForms(sFile);
        Assert.True(oSaved.IsSourceZipped);
        Assert.Equal("Ida", oSaved.GetValue(0, "d:name"));
        File.Delete(sFile);
    }
}
