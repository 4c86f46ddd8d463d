/*
 * Static helpers that edit a typed GMainDataset holding data type names, method definitions (a
 * body row plus parameter rows), mapping items that bind a destination table and item to a method,
 * source item, constant or default, and calling parameters for each binding. Mapping and
 * calling-parameter rows are keyed by DestTable and DestItem, and a table-level entry has a null
 * or empty DestItem, so table-level lookups try DBNull first and fall back to an empty string. The
 * add-or-set methods take the C_NO_MODIFYCATION marker to keep a column's current value on update;
 * on insert the marker is stored as empty. Removing a method or parameter also removes the rows
 * that refer to it in the other tables. File helpers write and read XML with schema, and keep an
 * imported source document or destination dataset as base64 text in a single-row table.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;

namespace Telvovio.Support.DocumentEngine
{
    public class GMainDataSetRutines
    {
        /// <summary>
        /// Marker argument for AddOrSetMappingItem and AddOrSetMethodBody meaning "leave this
        /// column as it is"; on insert NotNoModif turns it into an empty string instead.
        /// </summary>
        public const string C_NO_MODIFYCATION = "<<C_NO_MODIFYCATION>>";
        public const string C_NULL = "<<C_NULL>>";

        /// <summary>
        /// Null, empty and the no-modification marker all become String.Empty, and any other text
        /// passes through, e.g. "&lt;&lt;C_NO_MODIFYCATION&gt;&gt;" gives "" and "Total" gives
        /// "Total".
        /// </summary>
        private static string NotNoModif(string s)
        {
            if (GMainDataSetRutines.IsNotNull(s))
            {
                if (s == C_NO_MODIFYCATION)
                {
                    return String.Empty;
                }
                else
                {
                    return s;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// True only for a non-null, non-empty string; a string of spaces counts as present.
        /// </summary>
        public static bool IsNotNull(string s)
        {
            if (s == null)
            {
                return false;
            }
            if (s == String.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns empty for a null row or a DBNull cell, otherwise casts the value to string, so a
        /// column holding any other type throws InvalidCastException.
        /// </summary>
        public static string GetColStr(DataRow dr, string sColName)
        {
            if (dr == null)
            {
                return string.Empty;
            }
            if (dr.IsNull(sColName))
            {
                return string.Empty;
            }
            return (string)dr[sColName];
        }

        /// <summary>
        /// Appends one row per type name with String first; AddNewMethodDefParam takes row 0 as the
        /// default type of a new parameter, so the order matters. Nothing here checks for rows
        /// already present.
        /// </summary>
        public static void FillDataTypes(GMainDataset ds)
        {
            ds.DataTypes.Rows.Add(new object[] { "String" });
            ds.DataTypes.Rows.Add(new object[] { "Boolean" });
            ds.DataTypes.Rows.Add(new object[] { "Byte" });
            ds.DataTypes.Rows.Add(new object[] { "Char" });
            ds.DataTypes.Rows.Add(new object[] { "DateTime" });
            ds.DataTypes.Rows.Add(new object[] { "Decimal" });
            ds.DataTypes.Rows.Add(new object[] { "Double" });
            ds.DataTypes.Rows.Add(new object[] { "Guid" });
            ds.DataTypes.Rows.Add(new object[] { "Int16" });
            ds.DataTypes.Rows.Add(new object[] { "Int32" });
            ds.DataTypes.Rows.Add(new object[] { "Int64" });
            ds.DataTypes.Rows.Add(new object[] { "IntPtr" });
            ds.DataTypes.Rows.Add(new object[] { "SByte" });
            ds.DataTypes.Rows.Add(new object[] { "Single" });
            ds.DataTypes.Rows.Add(new object[] { "TimeSpan" });
            ds.DataTypes.Rows.Add(new object[] { "UInt16" });
            ds.DataTypes.Rows.Add(new object[] { "UInt32" });
            ds.DataTypes.Rows.Add(new object[] { "UInt64" });
            ds.DataTypes.Rows.Add(new object[] { "UIntPtr" });
        }

        /// <summary>
        /// Builds an array sized to the current row count and copies DataTypeName in row order.
        /// </summary>
        public static string[] GetDefinedTypes(GMainDataset ds)
        {
            string[] s = new string[ds.DataTypes.Rows.Count];
            int i = 0;
            foreach (DataRow row in ds.DataTypes.Rows)
            {
                s[i] = (string)(row["DataTypeName"]);
                i++;
            }
            return s;
        }
       
        /// <summary>
        /// Returns the matching row only when exactly one row matches; zero or several matches both
        /// give null. With a null or empty aDestItem it looks for the table-level row, trying
        /// DestItem IS NULL and only if that finds nothing, DestItem=''.
        /// </summary>
        public static DataRow GetMappingItemRow(GMainDataset ds, string aDestTable, string aDestItem)
        {
            DataRow[] rows = null;
            if (GMainDataSetRutines.IsNotNull(aDestItem))
            {
                rows = ds.MappingItems.Select("DestTable='" + aDestTable + "' and DestItem='" + aDestItem + "'");
            }
            else
            {
                rows = ds.MappingItems.Select("DestTable='" + aDestTable + "' and DestItem IS NULL");
                if (rows.Length == 0)
                {
                    rows = ds.MappingItems.Select("DestTable='" + aDestTable + "' and DestItem=''");
                }
            }
            if (rows == null) { return null; }
            if (rows.Length == 1)
            {
                return rows[0];
            }
            return null;
        }

        /// <summary>
        /// Removes the mapping found by GetMappingItemRow, if one was found, and then the calling
        /// params of the same key. For a named item every calling param with that DestTable and
        /// DestItem is deleted.
        /// </summary>
        public static void DeleteMappingItem(GMainDataset ds, string aDestTable, string aDestItem)
        {
            DataRow row = GMainDataSetRutines.GetMappingItemRow(ds, aDestTable, aDestItem);
            if (row != null) { row.Delete(); }
            DataRow[] rows = null;
            if (GMainDataSetRutines.IsNotNull(aDestItem))
            {
                rows = ds.CallingMethodParams.Select("DestTable='" + aDestTable + "' and DestItem='" + aDestItem + "'");
            }
            else
            {
                // As in the mapping item lookup, DBNull is tried first, then an empty DestItem.
                rows = ds.CallingMethodParams.Select("DestTable='" + aDestTable + "' and DestItem IS NULL");
                // When no DBNull rows exist, the table-only helper retries with DestItem=''; rows
                // stays an empty array here, so the loop below does nothing in that case.
                if (rows.Length == 0) { GMainDataSetRutines.DeleteAllCallingParamsOnlyForTable(ds, aDestTable); }
            }
            if (rows != null)
            {
                foreach (DataRow r in rows)
                {
                    r.Delete();
                }
            }
        }

        /// <summary>
        /// Null when the name is missing or appears more than once; AddNewMethodDefParam and
        /// DeleteMethodDefinition treat null as "no such method".
        /// </summary>
        public static DataRow GetMethodBodyRow(GMainDataset ds, string aMethodName)
        {
            DataRow[] rows = null;
            rows = ds.MethodsDefBody.Select("MethodName='" + aMethodName + "'");
            if (rows == null) { return null; }
            if (rows.Length == 1)
            {
                return rows[0];
            }
            return null;
        }

        /// <summary>
        /// For a known method, deletes its parameter definitions, its calling params and its
        /// mapping items, then the body row. Returns "DestTable/DestItem" for every removed
        /// mapping, e.g. mappings (Orders, Total) and table-level (Orders) give {"Orders/Total",
        /// "Orders/"}; returns null when the method is unknown or had no mappings.
        /// </summary>
        public static string[] DeleteMethodDefinition(GMainDataset ds, string aMethodName)
        {
            string[] RemovedMethods = null;
            DataRow row = GMainDataSetRutines.GetMethodBodyRow(ds, aMethodName);
            if (row != null)
            {
                DataRow[] rows = null;

                rows = ds.MethodsDefParams.Select("MethodName='" + aMethodName + "'");
                if (rows != null)
                {
                    if (rows.Length > 0)
                    {
                        foreach (DataRow r in rows)
                        {
                            r.Delete();
                        }
                    }
                }

                rows = null;
                rows = ds.CallingMethodParams.Select("MethodName='" + aMethodName + "'");
                if (rows != null)
                {
                    if (rows.Length > 0)
                    {
                        foreach (DataRow r in rows)
                        {
                            r.Delete();
                        }
                    }
                }


                rows = null;
                rows = ds.MappingItems.Select("MethodName='" + aMethodName + "'");
                if (rows != null)
                {
                    if (rows.Length > 0)
                    {
                        RemovedMethods = new string[rows.Length];
                        int i = 0;
                        foreach (DataRow r in rows)
                        {
                            // The key columns are read before Delete, because a deleted row's
                            // current values can no longer be read.
                            RemovedMethods[i] = (GetColStr(r, "DestTable") + "/" + GetColStr(r, "DestItem"));
                            r.Delete();
                            i++;
                        }
                    }
                }

                row.Delete();
            }            
            return RemovedMethods;
        }
        
        /// <summary>
        /// Upserts a mapping keyed by table and item. A new row gets DestTable, DestItem,
        /// MethodName, SourceItem, Constant and DefaultValue in that column order, with the marker
        /// or null turned into empty. An existing row has its key rewritten and each other column
        /// overwritten unless its argument is the marker.
        /// </summary>
        public static DataRow AddOrSetMappingItem(GMainDataset ds, string aDestTable, string aDestItem,
            string aMethodName, string aSourceItem,
            string aConstant, string aDefaultValue)
        {
            DataRow row = GMainDataSetRutines.GetMappingItemRow(ds, aDestTable, aDestItem);
            if (row == null)
            {
                row = ds.MappingItems.Rows.Add(new object[] {
                    aDestTable,
                    aDestItem,                    
                    NotNoModif(aMethodName),
                    NotNoModif(aSourceItem),
                    NotNoModif(aConstant),
                    NotNoModif(aDefaultValue)
                });
            }
            else
            {
                row["DestTable"] = aDestTable;
                row["DestItem"] = aDestItem;
                if (GMainDataSetRutines.C_NO_MODIFYCATION != aMethodName) { row["MethodName"] = aMethodName; }
                if (GMainDataSetRutines.C_NO_MODIFYCATION != aSourceItem) { row["SourceItem"] = aSourceItem; }
                if (GMainDataSetRutines.C_NO_MODIFYCATION != aConstant) { row["Constant"] = aConstant; }
                if (GMainDataSetRutines.C_NO_MODIFYCATION != aDefaultValue) { row["DefaultValue"] = aDefaultValue; }
            }
            return row;
        }

        /// <summary>
        /// Deletes every mapping of the table, named items and table-level alike; calling params
        /// are left in place.
        /// </summary>
        public static void DeleteAllMapingItemsForTable(GMainDataset ds, string aDestTable)
        {
            DataRow[] rows = ds.MappingItems.Select("DestTable='" + aDestTable + "'");
            foreach (DataRow r in rows)
            {
                r.Delete();
            }
        }

        /// <summary>
        /// Only table-level mappings are touched: DestItem IS NULL rows, or DestItem='' rows when
        /// there are none. With methodonly, a row is deleted only when its MethodName is non-empty.
        /// Returns true when at least one row was deleted.
        /// </summary>
        public static bool DeleteAllMapingItemsOnlyForTable(GMainDataset ds, string aDestTable, bool methodonly)
        {
            bool b = false;
            DataRow[] rows = ds.MappingItems.Select("DestTable='" + aDestTable + "' and DestItem IS NULL");
            if (rows.Length == 0)
            {
                rows = ds.MappingItems.Select("DestTable='" + aDestTable + "' and DestItem = ''");
            }
            foreach (DataRow r in rows)
            {
                if (methodonly)
                {
                    if (GMainDataSetRutines.IsNotNull(GetColStr(r, "MethodName")))
                    {
                        b = true;
                        r.Delete();
                    }
                }
                else
                {
                    b = true;
                    r.Delete();
                }
            }
            return b;
        }

        /// <summary>
        /// Upserts a method body keyed by name. ReturnType and SourceCode honour the marker, but
        /// ReturnIsArray is written on every call because a bool cannot carry it.
        /// </summary>
        public static DataRow AddOrSetMethodBody(GMainDataset ds, string aMethodName, string aReturnType, string aSourceCode,bool bReturnIsArray)
        {
            DataRow row = GMainDataSetRutines.GetMethodBodyRow(ds, aMethodName);
            if (row == null)
            {
                row = ds.MethodsDefBody.Rows.Add(new object[] {
                    aMethodName,
                    NotNoModif(aReturnType),
                    NotNoModif(aSourceCode),
                    bReturnIsArray
                });
            }
            else
            {
                row["MethodName"] = aMethodName;
                if (GMainDataSetRutines.C_NO_MODIFYCATION != aReturnType) { row["ReturnType"] = aReturnType; }
                if (GMainDataSetRutines.C_NO_MODIFYCATION != aSourceCode) { row["SourceCode"] = aSourceCode; }
                row["ReturnIsArray"] = bReturnIsArray;
            }
            return row;
        }

        /// <summary>
        /// Replaces the calling params of a binding: the old ones are removed, then one row is
        /// added per parameter definition of sMethodName carrying table, item, method and parameter
        /// name, with the other columns null.
        /// </summary>
        public static void AddNewCallingMethodParams(GMainDataset ds, string ItemTable, string Item, string sMethodName)
        {
            // Arguments are passed as (Item, ItemTable) to match DeleteAllCallingParams(ds,
            // SelectedItem, SelectedItemTable). With an empty Item only the table-level calling
            // params are cleared.
            if (GMainDataSetRutines.IsNotNull(Item)) { GMainDataSetRutines.DeleteAllCallingParams(ds, Item, ItemTable); }
            else { GMainDataSetRutines.DeleteAllCallingParamsOnlyForTable(ds, ItemTable); }
            foreach (DataRow r in ds.MethodsDefParams.Select("MethodName='" + sMethodName + "'"))
            {
                ds.CallingMethodParams.Rows.Add(new object[] {
                    ItemTable,
                    Item,
                    sMethodName,
                    null,
                    (string)r["ParamName"],
                    null,
                    null
                });
            }
        }

        /// <summary>
        /// A null row is ignored; otherwise ParamSource is overwritten with svalue.
        /// </summary>
        public static void SetMethodParamSourceItem(GMainDataset ds, DataRow row, string svalue)
        {
            if (row != null)
            {
                row["ParamSource"] = svalue;                
            }
        }

        /// <summary>
        /// Affects only the table's DefaultView, so users of that view see one method's parameters;
        /// Select calls on the table ignore this filter.
        /// </summary>
        public static void SetMethodDefParamsFilter(GMainDataset ds, string sMethodName)
        {
            ds.MethodsDefParams.DefaultView.RowFilter = "MethodName='" + sMethodName + "'";
        }

        /// <summary>
        /// True when the method already has a parameter with this exact name.
        /// </summary>
        private static bool ParamNameExists(GMainDataset ds, string sMethodName, string sParamName)
        {
            DataRow[] rows = ds.MethodsDefParams.Select("MethodName='" + sMethodName + "' and ParamName='" + sParamName + "'");
            if (rows == null) { return false; }
            if (rows.Length == 0) { return false; }
            return true;
        }

        /// <summary>
        /// Deletes table-level calling params, either the DBNull-item rows or, when none exist, the
        /// empty-item rows, never both in one call.
        /// </summary>
        public static void DeleteAllCallingParamsOnlyForTable(GMainDataset ds, string SelectedItemTable)
        {
                DataRow[] rows = ds.CallingMethodParams.Select("DestTable='" + SelectedItemTable + "' and DestItem IS NULL");
                if (rows.Length == 0)
                {
                    rows = ds.CallingMethodParams.Select("DestTable='" + SelectedItemTable + "' and DestItem=''");
                }
            if (rows != null)
            {
                foreach (DataRow r in rows)
                {
                    r.Delete();
                }
            }
        }

        /// <summary>
        /// Only an exactly empty SelectedItem selects every row of the table, named and
        /// table-level. A null SelectedItem falls to the second branch, where concatenation yields
        /// DestItem='' and so matches only empty-item rows.
        /// </summary>
        public static void DeleteAllCallingParams(GMainDataset ds,string SelectedItem, string SelectedItemTable)
        {
            DataRow[] rows = null;
            if (SelectedItem == string.Empty)
            {
                rows = ds.CallingMethodParams.Select("DestTable='" + SelectedItemTable + "'");
            }
            else
            {
                rows = ds.CallingMethodParams.Select("DestTable='" + SelectedItemTable + "' and DestItem='" + SelectedItem + "'");
            }
            if (rows != null)
            {
                foreach (DataRow r in rows)
                {
                    r.Delete();
                }
            }
        }

        /// <summary>
        /// Tries "Parameter" followed by count, count+1, and so on until the name is unused. E.g. a
        /// method holding Parameter0 and Parameter2 passes count 2; Parameter2 is taken, so
        /// Parameter3 is returned.
        /// </summary>
        private static string GenerateUniqueParamName(GMainDataset ds, string aMethodName, int count)
        {
            int i = count;
            string sTest = string.Empty;
            while (1 == 1)
            {
                sTest = "Parameter" + i.ToString();
                if (ParamNameExists(ds, aMethodName, sTest) == false)
                {
                    break;
                }
                i++;
            }
            return sTest;
        }

        /// <summary>
        /// For a known method, adds a parameter with a generated name and the type from the first
        /// DataTypes row, then adds a matching calling param for every mapping that uses the
        /// method, so existing bindings gain the new parameter. DataTypes must hold at least one
        /// row. An unknown method leaves everything unchanged.
        /// </summary>
        public static void AddNewMethodDefParam(GMainDataset ds, string sMethodName)
        {
            string s = string.Empty;
            string sParamName = string.Empty;
            String sDestTable = string.Empty;
            String sDestItem = string.Empty;
            if (GMainDataSetRutines.GetMethodBodyRow(ds, sMethodName) != null)
            {
                DataRow[] rows = null;
                rows = ds.MethodsDefParams.Select("MethodName='" + sMethodName + "'");
                int i = 0;
                if (rows == null) { i = 0; } else { i = rows.Length; }
                string sStrType = GMainDataSetRutines.GetColStr(ds.DataTypes.Rows[0], "DataTypeName");
                sParamName = GenerateUniqueParamName(ds, sMethodName, i);
                ds.MethodsDefParams.Rows.Add(new object[] {
                    sMethodName,
                    sParamName,                 
                    sStrType
                });
                foreach (DataRow r in ds.MappingItems.Rows)
                {
                    s  = GMainDataSetRutines.GetColStr(r, "MethodName");
                    // Mappings with no method are skipped; the name compare is exact and
                    // case-sensitive.
                    if (s != String.Empty)
                    {
                        if (s == sMethodName)
                        {
                            sDestTable = GMainDataSetRutines.GetColStr(r, "DestTable");
                            sDestItem = GMainDataSetRutines.GetColStr(r, "DestItem");
                            ds.CallingMethodParams.Rows.Add(new object[] {
                                 sDestTable,
                                 sDestItem,
                                 s,                    
                                 null,
                                 sParamName,
                                 null,
                                 null
                                 });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the parameter in every calling param of the method; the definition row in
        /// MethodsDefParams is not changed here.
        /// </summary>
        public static void ParamNameChenged(GMainDataset ds, string sMethodName,string OldValue, string NewValue)
        {
            DataRow[] rows = null;
            rows = ds.CallingMethodParams.Select("MethodName='" + sMethodName + "' and ParamName='" + OldValue + "'");
            if (rows != null)
            {
                if (rows.Length > 0)
                {
                    foreach (DataRow r in rows)
                    {
                        r["ParamName"] = NewValue;
                    }
                }
            }
        }

        /// <summary>
        /// The definition row is deleted only when exactly one matches, but calling params with
        /// that method and name are deleted whatever their count.
        /// </summary>
        public static void DeleteMethodsDefParamsRow(GMainDataset ds, string sMethodName, string paramname)
        {
            DataRow[] rows = null;
            rows = ds.MethodsDefParams.Select("MethodName='" + sMethodName + "' and ParamName='" + paramname + "'");
            if (rows != null)
            {
                if (rows.Length == 1)
                {
                    rows[0].Delete();
                }
            }

            rows = ds.CallingMethodParams.Select("MethodName='" + sMethodName + "' and ParamName='" + paramname + "'");
            if (rows != null)
            {
                if (rows.Length > 0)
                {
                    foreach (DataRow r in rows)
                    {
                        r.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Any value passed in methodnames is discarded. With body rows it receives every
        /// MethodName in row order and the result is true; an empty table leaves it null and
        /// returns false.
        /// </summary>
        public static bool GetMethodNames(GMainDataset ds, ref string[] methodnames)
        {
            methodnames = null;
            if (ds.MethodsDefBody.Rows.Count > 0)
            {
                methodnames = new string[ds.MethodsDefBody.Rows.Count];
                int i = 0;
                foreach (DataRow rw in ds.MethodsDefBody.Rows)
                {
                    methodnames[i] = GetColStr(rw, "MethodName");
                    i++;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// One "DestTable/DestItem" string per mapping row, in row order; table-level mappings end
        /// in a slash, e.g. "Orders/".
        /// </summary>
        public static string[] GetBindingItemsSet(GMainDataset ds)
        {
            string[] s = new string[ds.MappingItems.Rows.Count];
            int i = 0;
            foreach (DataRow row in ds.MappingItems.Rows)
            {                
                s[i] = (GetColStr(row, "DestTable") + "/" + GetColStr(row, "DestItem"));
                i++;
            }
            return s;
        }

        /// <summary>
        /// Copies DataTypes, MethodsDefBody and MethodsDefParams into a new DataSet named MethodsDS
        /// and writes it as XML with schema. Copies are built from Clone and ItemArray because a
        /// DataTable can belong to only one DataSet, so ds's own tables cannot be added. Mappings
        /// and calling params are not written.
        /// </summary>
        public static void SaveMethodsDefinition(GMainDataset ds, string destfile)
        {            
            DataSet s = new DataSet("MethodsDS");
            DataTable tab = ds.DataTypes.Clone();
            tab.Clear();
            foreach (DataRow row in ds.DataTypes.Rows)
            {
                tab.Rows.Add(row.ItemArray);
            }
            s.Tables.Add(tab);

            tab = ds.MethodsDefBody.Clone();
            tab.Clear();
            foreach (DataRow row in ds.MethodsDefBody.Rows)
            {
                tab.Rows.Add(row.ItemArray);
            }            
            s.Tables.Add(tab);

            tab = ds.MethodsDefParams.Clone();
            tab.Clear();
            foreach (DataRow row in ds.MethodsDefParams.Rows)
            {
                tab.Rows.Add(row.ItemArray);
            } 
            
            s.Tables.Add(tab);
            s.WriteXml(destfile, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Replaces the three definition tables with those in a file written by
        /// SaveMethodsDefinition. Each table must be present under its name, and the lookups run
        /// after the clears. Mapping items and calling params are left as they are and can name
        /// methods the file lacks.
        /// </summary>
        public static void LoadMethodsDefinition(GMainDataset ds, string srcfile)
        {            
            DataSet s = new DataSet("MethodsDS");
            s.ReadXml(srcfile);

            ds.DataTypes.Clear();
            ds.MethodsDefBody.Clear();
            ds.MethodsDefParams.Clear();

            foreach (DataRow row in s.Tables["DataTypes"].Rows)
            {
                ds.DataTypes.Rows.Add(row.ItemArray);
            }
            foreach (DataRow row in s.Tables["MethodsDefBody"].Rows)
            {
                ds.MethodsDefBody.Rows.Add(row.ItemArray);
            }
            foreach (DataRow row in s.Tables["MethodsDefParams"].Rows)
            {
                ds.MethodsDefParams.Rows.Add(row.ItemArray);
            }
        }

        /// <summary>
        /// Reads the whole file, base64-encodes it and replaces SourceDocument with a single row of
        /// content, TypeId and file path, so only the last import is kept.
        /// </summary>
        public static void InportSourceDocument(GMainDataset ds, string file, string TypeId)
        {
            string base64Content = string.Empty;
            Byte[] byts = null;
            using (FileStream fs = new FileStream(file, FileMode.Open))
            {
                byts = new Byte[fs.Length];
                fs.Read(byts, 0, (Int32)fs.Length);
                base64Content = Convert.ToBase64String(byts);
            }
            ds.SourceDocument.Clear();
            ds.SourceDocument.Rows.Add(new object[] { base64Content, TypeId,file });
            
        }

        /// <summary>
        /// Decodes the Content of the single SourceDocument row and writes it to file. Returns
        /// false when the table does not hold exactly one row or the content is empty; content that
        /// is not valid base64 throws FormatException.
        /// </summary>
        public static bool ExportSourceDocument(GMainDataset ds, string file)
        {
            string base64Content = string.Empty;
            Byte[] byts = null;
            if (ds.SourceDocument.Rows.Count == 1)
            {
                base64Content = GMainDataSetRutines.GetColStr(ds.SourceDocument.Rows[0], "Content");
                if (base64Content != string.Empty)
                {
                    // The old file is removed first because FileMode.CreateNew throws IOException
                    // when the file exists.
                    if (System.IO.File.Exists(file))
                    {
                        System.IO.File.Delete(file);
                    }
                    using (FileStream fs = new FileStream(file, FileMode.CreateNew))
                    {
                        byts = Convert.FromBase64String(base64Content);
                        if (byts != null)
                        {
                            fs.Write(byts, 0, byts.Length);
                            return (System.IO.File.Exists(file));
                        }
                        else
                        {
                            return false;
                        }                        
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Same as the source import, but fills DestDataset with content, Lib, Slass and the file
        /// path.
        /// </summary>
        public static void InportDestDataset(GMainDataset ds, string file, string Lib, string Slass)
        {
            string base64Content = string.Empty;
            Byte[] byts = null;
            using (FileStream fs = new FileStream(file, FileMode.Open))
            {
                byts = new Byte[fs.Length];
                fs.Read(byts, 0, (Int32)fs.Length);
                base64Content = Convert.ToBase64String(byts);
            }
            ds.DestDataset.Clear(); 
            ds.DestDataset.Rows.Add(new object[] { base64Content, Lib, Slass, file });
        }

        /// <summary>
        /// Stores only the XML schema of DestDataSet, not its rows, with an empty file path.
        /// </summary>
        public static void InportDestDataset(GMainDataset ds, DataSet DestDataSet, string Lib, string Slass)
        {
            string base64Content = string.Empty;
            Byte[] byts = null;
            using (MemoryStream ms = new MemoryStream())
            {
                DestDataSet.WriteXmlSchema(ms);
                // Writing leaves the stream at its end, so it is rewound before reading the bytes
                // back.
                ms.Seek(0, SeekOrigin.Begin);
                byts = new Byte[ms.Length];
                ms.Read(byts, 0, (Int32)ms.Length);
                base64Content = Convert.ToBase64String(byts);
            }
            ds.DestDataset.Clear();
            ds.DestDataset.Rows.Add(new object[] { base64Content, Lib, Slass,"" });
        }

        /// <summary>
        /// Writes the decoded Content of the single DestDataset row to file, replacing any existing
        /// file; the return cases match ExportSourceDocument.
        /// </summary>
        public static bool ExportmoDestDataset(GMainDataset ds, string file)
        {
            string base64Content = string.Empty;
            Byte[] byts = null;
            if (ds.DestDataset.Rows.Count == 1)
            {
                base64Content = GMainDataSetRutines.GetColStr(ds.DestDataset.Rows[0], "Content");
                if (base64Content != string.Empty)
                {
                    if (System.IO.File.Exists(file))
                    {
                        System.IO.File.Delete(file);
                    }
                    using (FileStream fs = new FileStream(file, FileMode.CreateNew))
                    {
                        byts = Convert.FromBase64String(base64Content);
                        if (byts != null)
                        {
                            fs.Write(byts, 0, byts.Length);
                            return (System.IO.File.Exists(file));
                        }
                        else
                        {
                            return false;
                        }                        
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a DataSet from the stored content by reading it as an XML schema, so the result
        /// has tables and columns but no rows. Returns null when DestDataset does not hold exactly
        /// one row or the content is empty.
        /// </summary>
        public static DataSet GetDestDataset(GMainDataset ds)
        {
            DataSet dataset = null;
            string base64Content = string.Empty;
            Byte[] byts = null;
            if (ds.DestDataset.Rows.Count == 1)
            {
                base64Content = GMainDataSetRutines.GetColStr(ds.DestDataset.Rows[0], "Content");
                if (base64Content != string.Empty)
                {
                    byts = Convert.FromBase64String(base64Content);
                    using (MemoryStream ms = new MemoryStream(byts.Length+1))
                    {
                        ms.Write(byts, 0, byts.Length);
                        // Rewound so ReadXmlSchema starts at the first written byte.
                        ms.Seek(0, SeekOrigin.Begin);
                        dataset = new DataSet();
                        dataset.ReadXmlSchema(ms);
                    }
                }
            }
            return dataset;
        }

        /// <summary>
        /// Writes every table of ds, including the base64 documents, as XML with schema.
        /// </summary>
        public static void SaveAll(GMainDataset ds, string destfile)
        {
            ds.WriteXml(destfile, System.Data.XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Clears ds, loads the file and returns the TypeId of the first SourceDocument row; a file
        /// without such a row throws IndexOutOfRangeException after ds has already been replaced.
        /// </summary>
        public static string OpenAll(GMainDataset ds,string srcfile)
        {
            ds.Clear();
            ds.ReadXml(srcfile);
            return ds.SourceDocument.Rows[0]["TypeId"].ToString();
        }

        /// <summary>
        /// Loads into a fresh dataset and leaves any existing one untouched.
        /// </summary>
        public static GMainDataset OpenRuleDatasert(string srcfile)
        {
            GMainDataset aGMainDataset = new GMainDataset();
            aGMainDataset.ReadXml(srcfile);

            return aGMainDataset;
        }
    }
}
