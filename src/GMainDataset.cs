/*
 * Holds the rule data as a DataSet named "GMainDataset" with seven tables: data types, mapping
 * items, method bodies, method parameter definitions, parameters at each call, the source document
 * and the destination dataset. The constructor builds every table through AddTable. Column order
 * is fixed, and rows filled by position must follow it. The properties hand out those same
 * DataTable instances, so edits through them change this dataset directly. No keys or relations
 * are declared, so links between tables by MethodName, DestTable and DestItem are kept only by the
 * code that edits the rows.
 */
using System.Data;

namespace Telvovio.Support.DocumentEngine
{
    /// <summary>
    /// The mapping rules that GMainDataSetRutines edits; the columns are in the order its Rows.Add
    /// calls fill them.
    /// </summary>
    public class GMainDataset : DataSet
    {
        private DataTable m_oDataTypes;
        private DataTable m_oMappingItems;
        private DataTable m_oMethodsDefBody;
        private DataTable m_oMethodsDefParams;
        private DataTable m_oCallingMethodParams;
        private DataTable m_oSourceDocument;
        private DataTable m_oDestDataset;

        public GMainDataset()
            : base("GMainDataset")
        {
            m_oDataTypes = AddTable("DataTypes", "DataTypeName");
            m_oMappingItems = AddTable("MappingItems", "DestTable", "DestItem", "MethodName", "SourceItem", "Constant", "DefaultValue");
            m_oMethodsDefBody = AddTable("MethodsDefBody", "MethodName", "ReturnType", "SourceCode");
            // ReturnIsArray is the only non-string column. It is added after AddTable because
            // AddTable types every column as string, and it sits last, after SourceCode.
            m_oMethodsDefBody.Columns.Add("ReturnIsArray", typeof(bool));
            m_oMethodsDefParams = AddTable("MethodsDefParams", "MethodName", "ParamName", "ParamType");
            m_oCallingMethodParams = AddTable("CallingMethodParams", "DestTable", "DestItem", "MethodName", "ParamType", "ParamName", "ParamSource", "ParamValue");
            m_oSourceDocument = AddTable("SourceDocument", "Content", "TypeId", "FilePath");
            m_oDestDataset = AddTable("DestDataset", "Content", "Library", "ClassName", "FilePath");
        }

        /// <summary>
        /// Tables.Add makes the table part of this DataSet, so it is saved and loaded with it; a
        /// second table of the same name would make Tables.Add throw. Columns keep the order of
        /// arColumns.
        /// </summary>
        private DataTable AddTable(string sTableName, params string[] arColumns)
        {
            DataTable oTable = Tables.Add(sTableName);
            foreach (string sColumn in arColumns)
            {
                oTable.Columns.Add(sColumn, typeof(string));
            }
            return oTable;
        }

        public DataTable DataTypes { get { return m_oDataTypes; } }

        public DataTable MappingItems { get { return m_oMappingItems; } }

        public DataTable MethodsDefBody { get { return m_oMethodsDefBody; } }

        public DataTable MethodsDefParams { get { return m_oMethodsDefParams; } }

        public DataTable CallingMethodParams { get { return m_oCallingMethodParams; } }

        public DataTable SourceDocument { get { return m_oSourceDocument; } }

        public DataTable DestDataset { get { return m_oDestDataset; } }
    }
}
