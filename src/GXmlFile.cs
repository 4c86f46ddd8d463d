/*
 * Loads an XML document from a file or a stream, unzipping it when needed, and reads element text
 * by slash-separated path through IGDocreader. Each load builds a fresh XmlDocument with a null
 * XmlResolver and a namespace manager over its name table, and both are handed to GXmlSupportMain
 * for path lookups. The save, set, sign and repeating-value members do nothing or return null or
 * false. The only value read is GetLastValue, which GetValue(int, string) forwards to.
 */
using System.Xml;
using System.IO;

namespace Telvovio.Support.DocumentEngine
{
    public class GXmlFile : IGDocreader
    {
        /// <summary>
        /// Null until a load succeeds; the parameterless constructor leaves it unset.
        /// </summary>
        private XmlDocument m_oDocument;
        /// <summary>
        /// Tied to the current document's name table, so it is rebuilt whenever the document is.
        /// </summary>
        private XmlNamespaceManager mo_NamespaceMgr;
        private bool m_bIsSourceZipped;

        private string m_sSourceFileName = string.Empty;
        private string m_sZippedFileName = string.Empty;

        #region constructor/destructor

        public GXmlFile()
        {
        }

        public GXmlFile(string sourcefile)
        {
            LoadFromFile(sourcefile);
        }

        public GXmlFile(Stream sourcestream, string filename)
        {
            LoadFromStream(sourcestream, filename);
        }

        #endregion

        #region private

        private void CreateXmlDocument()
        {
            m_oDocument = new XmlDocument();
            // A null XmlResolver means Load does not fetch external DTDs or entities.
            m_oDocument.XmlResolver = null;
            mo_NamespaceMgr = new XmlNamespaceManager(m_oDocument.NameTable);
        }

        #endregion

        #region IGDocreader load/save interface

        public void LoadFromFile(string SourceFile)
        {
            // Resets the state, then LoadFromStream(Stream, string) records SourceFile as the
            // source name.
            this.m_sSourceFileName = string.Empty;
            this.m_sZippedFileName = string.Empty;
            this.m_bIsSourceZipped = false;

            using (MemoryStream ms = GIoSupport.FileToStream(SourceFile))
            {
                this.LoadFromStream(ms, SourceFile);
            }
        }

        public void LoadFromStream(Stream SourceStream)
        {
            // A zipped stream is unpacked into memory, and its inner file name is written by ref
            // into m_sZippedFileName.
            if (GIoSupport.IsStreamZipped(SourceStream))
            {
                using (MemoryStream ms = GIoSupport.UnzipStream(SourceStream, ref this.m_sZippedFileName))
                {
                    this.m_bIsSourceZipped = true;
                    // A new document on each load discards everything from the previous one.
                    CreateXmlDocument();
                    this.m_oDocument.Load(ms);
                }
            }
            else
            {
                CreateXmlDocument();
                // The non-zipped branch does not reset m_bIsSourceZipped; the two-argument
                // overload clears it before calling.
                this.m_oDocument.Load(SourceStream);
            }
        }

        public void LoadFromStream(Stream SourceStream, string sourcefilename)
        {
            // Resets before loading so that the zipped branch can set the zip name and flag.
            this.m_sSourceFileName = sourcefilename;
            this.m_sZippedFileName = string.Empty;
            this.m_bIsSourceZipped = false;
            this.LoadFromStream(SourceStream);
        }


        public Stream SaveToStream(bool compression, string includefilename)
        {
            return null;
        }

        public Stream SaveToStream()
        {
            return null;
        }

        public void SaveToFile(bool compression, string includefilename, string destinyfilename)
        {
        }

        public void SaveToFile()
        {
        }

        #endregion

        #region IGDocreader get interface
        
        /// <summary>
        /// versionindex is ignored; itemname is used as a path.
        /// </summary>
        public string GetValue(int versionindex, string itemname)
        {
            return GetLastValue(itemname);
        }

        public string GetValue(int versionindex, int itemindex)
        {
            return null;
        }

        public string GetLastValue(string name)
        {
            string returner = string.Empty;
            // Path segments are separated by '/'.
            XmlNode oNode = GXmlSupportMain.GetXmlNodeByPath(m_oDocument, name, mo_NamespaceMgr, '/');
            // Only nodes without child elements give a value; a node holding elements yields an
            // empty string, and so do unmatched paths.
            if (oNode != null && oNode.SelectSingleNode("*") == null)
                returner = oNode.InnerText;

            return returner;
        }

        #endregion

        #region IGDocreader get interface(for mosues version, incript is vissza van vonva...)

        /// <summary>
        /// Passes version 0 and returns whatever GetLastRepeatingValues returns, which is null.
        /// </summary>
        public string[] GetRepeatingValues(int versionindex, string pathname, string itemname)
        {
            int i = 0;
            return GetLastRepeatingValues(ref i, pathname, itemname);
        }

        /// <summary>
        /// Forwards to an empty method, so both arrays come back unchanged.
        /// </summary>
        public void GetRepeatingValuesRow(int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
        {
            int i = 0;
            GetLastRepeatingValuesRow(ref i, pathname, repeatcounter, ref namearray, ref valarray);
        }

        public string[] GetLastRepeatingValues(ref int versionindex, string pathname, string itemname)
        {
            return null;
        }

        public void GetLastRepeatingValuesRow(ref int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
        {
            GetLastRepeatingValuesRow(pathname, repeatcounter, ref namearray, ref valarray);
        }

        public string[] GetLastRepeatingValues(string pathname, string itemname)
        {
            return null;
        }

        public void GetLastRepeatingValuesRow(string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
        {
        }

        #endregion

        #region IGDocreader set metodusok

        public void SetValue(int versionindex, string sName, string sValue)
        {
        }

        public void SetValue(string sName, string sValue)
        {
        }

        public void SignDocument()
        {
        }


        public void Release()
        {
        }

        #endregion

        public bool VerifySign(int versionindex)
        {
            return false;
        }

        public bool VerifySign(int versionindex, out Security.Service.GCertificate Certificate, out Security.Service.GSecServiceCommon.XmlSignMethodEnum SignatureMethod)
        {
            Certificate = null;
            SignatureMethod = Security.Service.GSecServiceCommon.XmlSignMethodEnum.SmUnknown;

            return false;
        }

        #region IGDocreader properties

        public object Document
        {
            // The live XmlDocument, or null before any load.
            get { return m_oDocument; }
        }

        public string SourceFileName
        {
            get { return m_sSourceFileName; }
        }

        public string ZippedFileName
        {
            get { return m_sZippedFileName; }
        }

        public bool IsSourceZipped
        {
            get { return (m_bIsSourceZipped); }
        }

        public string FormID
        {
            get { return null; }
        }

        public string FormDate
        {
            get { return null; }
        }

        public GDocCommon.DocumentTypes FileType
        {
            get { return GDocCommon.DocumentTypes.XmlDocument; }
        }

        #endregion
    }
}
