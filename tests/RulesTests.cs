/*
 * Tests GMainDataSetRutines as it edits a GMainDataset. It covers adding and changing mappings and
 * method definitions, the cascades from method parameters to calling parameters, and the
 * C_NO_MODIFYCATION marker. It also covers saving and opening rules and method definitions on
 * disk, and the in-memory trace of GTraceLog. Most tests start from Rules(), whose two parameters
 * for Sum also give Orders/Total two calling parameters.
 */
using System.Data;
using System.IO;
using Telvovio.Support.DocumentEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Builds Sum returning Int32, Orders/Total mapped to Sum with default "0", and Orders/Note
    /// mapped to source item d:note. Each AddNewMethodDefParam adds a String parameter, Parameter0
    /// and then Parameter1, plus a calling parameter for Orders/Total.
    /// </summary>
    private static GMainDataset Rules()
    {
        GMainDataset oRules = new GMainDataset();
        GMainDataSetRutines.FillDataTypes(oRules);
        GMainDataSetRutines.AddOrSetMethodBody(oRules, "Sum", "Int32", "return a + b;", false);
        GMainDataSetRutines.AddOrSetMappingItem(oRules, "Orders", "Total", "Sum", "", "", "0");
        GMainDataSetRutines.AddOrSetMappingItem(oRules, "Orders", "Note", "", "d:note", "", "");
        GMainDataSetRutines.AddNewMethodDefParam(oRules, "Sum");
        GMainDataSetRutines.AddNewMethodDefParam(oRules, "Sum");
        return oRules;
    }

    [Fact]
    public void EditsMappingRules()
    {
        GMainDataset oRules = Rules();
        // Index 18 is the last of the 19 data types that FillDataTypes adds.
        Assert.Equal("UIntPtr", GMainDataSetRutines.GetDefinedTypes(oRules)[18]);
        // Binding items read "DestTable/DestItem" in the order the mappings were added.
        Assert.Equal(new[] { "Orders/Total", "Orders/Note" }, GMainDataSetRutines.GetBindingItemsSet(oRules));
        string[] arMethods = null;
        Assert.True(GMainDataSetRutines.GetMethodNames(oRules, ref arMethods));
        Assert.Equal(new[] { "Sum" }, arMethods);
        Assert.Equal("String", GMainDataSetRutines.GetColStr(oRules.MethodsDefParams.Rows[1], "ParamType"));

        // The rename reaches the calling parameter too, which is why the select on ParamName 'b'
        // finds it.
        GMainDataSetRutines.ParamNameChenged(oRules, "Sum", "Parameter1", "b");
        DataRow oCalling = oRules.CallingMethodParams.Select("ParamName='b'")[0];
        GMainDataSetRutines.SetMethodParamSourceItem(oRules, oCalling, "d:qty");
        Assert.Equal("d:qty", oCalling["ParamSource"]);
        // Orders/Total already has a calling parameter for each of the two parameters of Sum, so
        // the count stays 2.
        GMainDataSetRutines.AddNewCallingMethodParams(oRules, "Orders", "Total", "Sum");
        Assert.Equal(2, oRules.CallingMethodParams.Rows.Count);
        // Removing Parameter0 removes its definition and its calling parameter, so each table goes
        // from 2 rows to 1.
        GMainDataSetRutines.DeleteMethodsDefParamsRow(oRules, "Sum", "Parameter0");
        Assert.Equal(1, oRules.MethodsDefParams.Rows.Count);
        Assert.Equal(1, oRules.CallingMethodParams.Rows.Count);
        // a table-level call leaves the item-level calling params alone
        GMainDataSetRutines.AddNewCallingMethodParams(oRules, "Orders", "", "Sum");
        Assert.Equal(2, oRules.CallingMethodParams.Rows.Count);

        GMainDataSetRutines.AddOrSetMappingItem(oRules, "Lines", "", "Sum", "", "", "");
        // A mapping with an empty DestItem is table-level; here the call removes it and returns
        // true.
        Assert.True(GMainDataSetRutines.DeleteAllMapingItemsOnlyForTable(oRules, "Lines", true));
        GMainDataSetRutines.DeleteMappingItem(oRules, "Orders", "Note");
        Assert.Null(GMainDataSetRutines.GetMappingItemRow(oRules, "Orders", "Note"));
        // Clears the Orders calling parameters, both the Total row and the table-level row.
        GMainDataSetRutines.DeleteAllCallingParams(oRules, "", "Orders");
        Assert.Equal(0, oRules.CallingMethodParams.Rows.Count);
        // Orders/Total is the last mapping left, so the table ends empty.
        GMainDataSetRutines.DeleteAllMapingItemsForTable(oRules, "Orders");
        Assert.Equal(0, oRules.MappingItems.Rows.Count);
    }

    [Fact]
    public void NoModificationMarkerKeepsExistingValueAndIsEmptyOnNewRow()
    {
        GMainDataset oRules = new GMainDataset();
        // On a new row, the marker is stored as an empty string.
        DataRow oRow = GMainDataSetRutines.AddOrSetMappingItem(oRules, "T", "I", GMainDataSetRutines.C_NO_MODIFYCATION, "src", "", "");
        Assert.Equal("", oRow["MethodName"]);
        // On the existing T/I row, no second row is added and MethodName takes M. The markers keep
        // SourceItem and Constant, and null stores DBNull in DefaultValue, as IsNull shows.
        GMainDataSetRutines.AddOrSetMappingItem(oRules, "T", "I", "M", GMainDataSetRutines.C_NO_MODIFYCATION, GMainDataSetRutines.C_NO_MODIFYCATION, null);
        Assert.Equal(1, oRules.MappingItems.Rows.Count);
        Assert.Equal("M", oRow["MethodName"]);
        Assert.Equal("src", oRow["SourceItem"]);
        Assert.Equal("", oRow["Constant"]);
        Assert.True(oRow.IsNull("DefaultValue"));

        DataRow oBody = GMainDataSetRutines.AddOrSetMethodBody(oRules, "M", "String", "return s;", true);
        // The marker keeps ReturnType, while SourceCode is replaced and ReturnIsArray, a bool that
        // takes no marker, is overwritten with false.
        GMainDataSetRutines.AddOrSetMethodBody(oRules, "M", GMainDataSetRutines.C_NO_MODIFYCATION, "return t;", false);
        Assert.Equal("String", oBody["ReturnType"]);
        Assert.Equal("return t;", oBody["SourceCode"]);
        Assert.Equal(false, oBody["ReturnIsArray"]);
    }

    [Fact]
    public void NewMethodParamGivesEachCallingMappingACallingParam()
    {
        GMainDataset oRules = Rules();
        // One calling row per defined parameter, sorted by ParamName, each carrying the method
        // name Sum.
        DataRow[] arCalling = oRules.CallingMethodParams.Select("DestTable='Orders' and DestItem='Total'", "ParamName");
        Assert.Equal(2, arCalling.Length);
        Assert.Equal("Parameter0", arCalling[0]["ParamName"]);
        Assert.Equal("Parameter1", arCalling[1]["ParamName"]);
        Assert.Equal("Sum", arCalling[1]["MethodName"]);
        // No body named Unknown exists, so no parameter row is added.
        GMainDataSetRutines.AddNewMethodDefParam(oRules, "Unknown");
        Assert.Equal(2, oRules.MethodsDefParams.Rows.Count);
    }

    [Fact]
    public void DeleteMethodDefinitionCascades()
    {
        GMainDataset oRules = Rules();
        // Returns null for an unknown method. For Sum, it returns the mappings that called it and
        // removes the body, its parameters, the calling parameters and the Orders/Total mapping.
        Assert.Null(GMainDataSetRutines.DeleteMethodDefinition(oRules, "Unknown"));
        Assert.Equal(new[] { "Orders/Total" }, GMainDataSetRutines.DeleteMethodDefinition(oRules, "Sum"));
        Assert.Equal(0, oRules.MethodsDefBody.Rows.Count);
        Assert.Equal(0, oRules.MethodsDefParams.Rows.Count);
        Assert.Equal(0, oRules.CallingMethodParams.Rows.Count);
        Assert.Equal(new[] { "Orders/Note" }, GMainDataSetRutines.GetBindingItemsSet(oRules));
    }

    [Fact]
    public void KeepsRulesOnDisk()
    {
        string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(sDir);
        string sRules = Path.Combine(sDir, "rules.xml");
        GMainDataset oRules = Rules();
        // The source document is stored with type id XML, which OpenAll returns after reading the
        // saved rules.
        GMainDataSetRutines.InportSourceDocument(oRules, "data/plain.xml", "XML");
        DataSet oDest = new DataSet("Dest");
        oDest.Tables.Add("Orders").Columns.Add("Total", typeof(int));
        // The destination DataSet is stored with the library and class names, and its int column
        // type survives saving and reopening.
        GMainDataSetRutines.InportDestDataset(oRules, oDest, "Lib", "Cls");
        GMainDataSetRutines.SaveAll(oRules, sRules);

        GMainDataset oOpened = new GMainDataset();
        Assert.Equal("XML", GMainDataSetRutines.OpenAll(oOpened, sRules));
        Assert.Equal(2, oOpened.CallingMethodParams.Rows.Count);
        // OpenRuleDatasert reads the same file into a new dataset that holds both mappings.
        Assert.Equal(2, GMainDataSetRutines.OpenRuleDatasert(sRules).MappingItems.Rows.Count);
        Assert.True(GMainDataSetRutines.ExportSourceDocument(oOpened, Path.Combine(sDir, "source.xml")));
        Assert.Equal(File.ReadAllText("data/plain.xml"), File.ReadAllText(Path.Combine(sDir, "source.xml")));
        Assert.Equal(typeof(int), GMainDataSetRutines.GetDestDataset(oOpened).Tables["Orders"].Columns["Total"].DataType);
        Assert.True(GMainDataSetRutines.ExportmoDestDataset(oOpened, Path.Combine(sDir, "dest.xsd")));
        // Importing from the exported schema leaves Cls2 in the single destination row.
        GMainDataSetRutines.InportDestDataset(oOpened, Path.Combine(sDir, "dest.xsd"), "Lib2", "Cls2");
        Assert.Equal("Cls2", oOpened.DestDataset.Rows[0]["ClassName"]);
        Assert.Equal("Orders", GMainDataSetRutines.GetDestDataset(oOpened).Tables[0].TableName);

        string sMethods = Path.Combine(sDir, "methods.xml");
        GMainDataSetRutines.SaveMethodsDefinition(oRules, sMethods);
        GMainDataset oOther = new GMainDataset();
        GMainDataSetRutines.AddOrSetMethodBody(oOther, "Old", "String", "", false);
        // Loading replaces the existing body Old with Sum and brings in its two parameters and all
        // 19 data types.
        GMainDataSetRutines.LoadMethodsDefinition(oOther, sMethods);
        string[] arMethods = null;
        GMainDataSetRutines.GetMethodNames(oOther, ref arMethods);
        Assert.Equal(new[] { "Sum" }, arMethods);
        Assert.Equal(2, oOther.MethodsDefParams.Rows.Count);
        Assert.Equal(19, oOther.DataTypes.Rows.Count);
        Directory.Delete(sDir, true);
    }

    [Fact]
    public void KeepsTraceInMemory()
    {
        GTraceLog oTrace = new GTraceLog();
        oTrace.Init(GTraceLog.TraceType.StdOutput);
        oTrace.TraceLn("read");
        // StdOutput tracing also keeps the text in LocalString: a start banner, then each line,
        // each ended with CRLF.
        Assert.Equal("xxxxxxxxxxxxxxxxxxxxxxxx TRACE START xxxxxxxxxxxxxxxxxxxxxxxx\r\nread\r\n", oTrace.LocalString);
    }
}
