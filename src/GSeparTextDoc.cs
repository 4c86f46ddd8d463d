/*
 * Parses a delimited text document, loaded from a file or a stream that may be zipped, into rows
 * of column strings, and serves cell values through IGDocreader. A load reads the whole stream
 * into a byte buffer and decodes it with codepage 1250. The text is split on the row separator,
 * trailing whitespace is trimmed from each row, and each row is split on the column separator.
 * Cells are addressed by "row;col" names. Saving writes back the stored bytes, optionally zipped,
 * not the parsed rows. The separators default to "|" and "\n", so for CRLF input the trim removes
 * each row's trailing "\r".
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace Telvovio.Support.DocumentEngine
{
    public class GSeparTextDoc : IGDocreader
    {
        /// <summary>
        /// The setters ignore null or empty strings, so these separators keep their previous value
        /// rather than becoming empty.
        /// </summary>
        private string m_sColSeparator = "|";
        private string m_sRowSeparator = "\n";
        /// <summary>
        /// Keys are 0-based row indexes. AddRowLocal uses the current Count as the key, so keys
        /// stay contiguous from 0 to Count-1, and GetValuesLocal and ColCountLocal rely on that
        /// when they check bounds before indexing.
        /// </summary>
        private Dictionary<int, string[]> m_oRowsList = new Dictionary<int, string[]>();
        /// <summary>
        /// Raw bytes of the last loaded stream (already unzipped). SaveToStreamLocal writes these
        /// bytes, not the contents of m_oRowsList.
        /// </summary>
        private byte[] buffer;

        private string m_sSourceFileName = string.Empty;
        private string m_sZippedFileName = string.Empty;
        /// <summary>
        /// Set when the loaded stream was zipped; the parameterless SaveToStream uses it to zip
        /// again under the same inner file name.
        /// </summary>
        private bool m_bIsSourceZipped = false;

        #region constructor

        /// <summary>
        /// A null or empty path leaves the document empty, with no buffer.
        /// </summary>
        public GSeparTextDoc(string SourceFile)
        {
            if (SourceFile != null && SourceFile.Length > 0)
                this.LoadFromFile(SourceFile);
        }

        public GSeparTextDoc(Stream SourceStream, string sourcefilename)
        {
            if (SourceStream != null)
                this.LoadFromStream(SourceStream, sourcefilename);
        }

        #endregion

        #region privates

        private void SetColSeparatorLocal(string aColSeparator)
        {
            if (aColSeparator != null && aColSeparator != string.Empty)
                m_sColSeparator = aColSeparator;
        }

        private void SetRowSeparatorLocal(string aRowSeparator)
        {
            if (aRowSeparator != null && aRowSeparator != string.Empty)
                m_sRowSeparator = aRowSeparator;
        }

        private void LoadFromStreamLocal(Stream stream)
        {
            // Uses codepage 1250 and null separators; the setters ignore null, so the current
            // separators stay in effect.
            LoadFromStreamLocal(stream, 1250, null, null);
        }

        private void LoadFromStreamLocal(Stream stream, int codepage, string rowseparator, string colseparator)
        {
            SetRowSeparatorLocal(rowseparator);
            SetColSeparatorLocal(colseparator);

            string sData = string.Empty;
            m_oRowsList.Clear();

            if (stream != null)
            {
                // Rewinds the stream and reads it from the start, so it must be seekable and
                // report its Length; the buffer is sized to that length.
                stream.Seek(0, SeekOrigin.Begin);
                this.buffer = null;
                this.buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);
                sData = Encoding.GetEncoding(codepage).GetString(this.buffer);
            }

            // A null stream or zero bytes leaves the row list empty.
            if (sData.Length > 0)
            {
                // StringSplitOptions.None keeps empty pieces. For example, "a|b\nc\n" gives the
                // rows "a|b", "c" and "", and the last row becomes a single empty column. TrimEnd
                // also strips trailing spaces from each row's last column.
                string[] ar_rows = sData.Split(new string[] { m_sRowSeparator }, StringSplitOptions.None);
                
                foreach (string row in ar_rows)
                    AddRowLocal(row.TrimEnd());
            }
        }

        private void SaveToStreamLocal(Stream stream)
        {
            // Writes nothing if nothing was loaded or after Release.
            if (buffer != null)
            {
                stream.Seek(0, SeekOrigin.Begin);
                stream.Write(this.buffer, 0, this.buffer.Length);
            }
        }

        private void AddRowLocal(string sRow)
        {
            // Empty fields are kept, so "a||c" gives ["a","","c"], and a row with no separator
            // gives one column.
            string[] ar_cols = sRow.Split(new String[] { m_sColSeparator }, StringSplitOptions.None);
            m_oRowsList.Add(m_oRowsList.Count, ar_cols);
        }

        private string[] GetValuesLocal(int row)
        {
            string[] oArray = null;

            // A row index out of range returns null rather than throwing.
            if (row < RowCountLocal && row > -1)
                oArray = m_oRowsList[row];

            return oArray;
        }

        private string GetValueLocal(int row, int col)
        {
            string returner = string.Empty;
            string[] oArray = GetValuesLocal(row);

            // A missing row or column yields an empty string, so rows of different widths can be
            // read with any column index.
            if (oArray != null && col < oArray.Length && col > -1)
                returner = oArray[col];

            return returner;
        }

        private void ClearLocal()
        {
            m_oRowsList.Clear();
        }

        /// <summary>
        /// Returns 0 for a row index out of range.
        /// </summary>
        public int ColCountLocal(int row)
        {
            if (row < RowCountLocal && row > -1)
                return m_oRowsList[row].Length;

            return 0;
        }

        /// <summary>
        /// Returns 0 for an empty document.
        /// </summary>
        public int MaxColCountLocal()
        {
            int i = 0;

            foreach (string[] s in m_oRowsList.Values)
            {
                if (s.Length > i)
                    i = s.Length;
            }
            return i;
        }

        public int MinColCountLocal()
        {
            // Starts at Int16.MaxValue, so an empty document returns 32767.
            int i = Int16.MaxValue;

            foreach (string[] s in m_oRowsList.Values)
            {
                if (s.Length < i)
                    i = s.Length;
            }
            return i;
        }

        #endregion
        
        #region properties

        public string RowSeparatorLocal
        {
            get { return m_sRowSeparator; }
            // A new separator affects only later loads; rows already loaded stay split as they
            // are.
            set { SetRowSeparatorLocal(value); }
        }

        public string ColSeparatorLocal
        {
            get { return m_sColSeparator; }
            set { SetColSeparatorLocal(value); }
        }

        public int RowCountLocal
        {
            get { return m_oRowsList.Count; }
        }

        #endregion
        
        #region IGDocreader interface

        public void LoadFromFile(string SourceFile)
        {
            this.m_sZippedFileName = string.Empty;

            // Reads the whole file into memory and disposes it after parsing; the buffer and rows
            // keep the data.
            using (MemoryStream ms = GIoSupport.FileToStream(SourceFile))
            {
                this.LoadFromStream(ms, SourceFile);
            }
        }

        public void LoadFromStream(Stream SourceStream)
        {
            this.m_sZippedFileName = string.Empty;
            this.m_sSourceFileName = string.Empty;
            this.m_bIsSourceZipped = false;

            // A zipped stream is unpacked into memory, and the name of the file inside it is
            // stored by ref in m_sZippedFileName. The buffer then holds the unzipped bytes.
            if (GIoSupport.IsStreamZipped(SourceStream))
            {
                using (MemoryStream ms = GIoSupport.UnzipStream(SourceStream, ref this.m_sZippedFileName))
                {
                    this.m_bIsSourceZipped = true;
                    ClearLocal();
                    LoadFromStreamLocal(ms);
                }
            }
            else
            {
                ClearLocal();
                LoadFromStreamLocal(SourceStream);
            }
        }

        /// <summary>
        /// The name is set after loading because the single-argument overload clears it.
        /// </summary>
        public void LoadFromStream(Stream SourceStream, string sourcefilename)
        {
            this.LoadFromStream(SourceStream);
            this.m_sSourceFileName = sourcefilename;
        }

        /// <summary>
        /// With compression, the buffer is first written to a work stream and then zipped with
        /// includefilename as the inner name. Without it, the returned stream is positioned at its
        /// end after the write.
        /// </summary>
        public Stream SaveToStream(bool compression, string includefilename)
        {
            MemoryStream ms = null; 

            if (compression)
            {
                using (MemoryStream work = new MemoryStream())
                {
                    SaveToStreamLocal(work);
                    ms = GIoSupport.ZipStream(work, includefilename);
                }
            }
            else
            {
                ms = new MemoryStream();
                SaveToStreamLocal(ms);
            }

            return ms;
        }

        public Stream SaveToStream()
        {
            // A zipped source is saved zipped again, under the inner name it was loaded with.
            return SaveToStream(this.m_bIsSourceZipped, this.m_sZippedFileName);
        }

        public void SaveToFile(bool compression, string includefilename, string destinyfilename)
        {
            // The cast holds because both branches of SaveToStream produce a MemoryStream.
            using (MemoryStream ms = (MemoryStream)SaveToStream(compression, includefilename))
            {
                GIoSupport.StreamToFile(ms, destinyfilename);
            }
        }

        public void SaveToFile()
        {
        }

        #endregion

        #region IGDocreader get metodusok(versionIndex nelkul, nincs ertelmezve, osszes tag hasonlo)

        /// <summary>
        /// versionindex is the row and itemname the column: GetValue(2, "3") reads row 2, column 3,
        /// and an itemname that is not a number throws.
        /// </summary>
        public string GetValue(int versionindex, string itemname)
        {
            return GetLastValue(versionindex.ToString() + ";" + itemname);
        }

        public string GetValue(int versionindex, int itemindex)
        {
            return GetLastValue(versionindex.ToString() + ";" + itemindex.ToString());
        }

        public string GetLastValue(string name)
        {
            // The name must be "row;col"; any other count of parts returns null, and parts that
            // are not numbers in the Int32 range throw.
            string[] arSplit = name.Split(';');
            
            if (arSplit.Length == 2)
            {
                // For example, "1;0" reads row 1, column 0, while "1;9" on a three-column row
                // returns "".
                int row = Convert.ToInt32(arSplit[0]);
                int col = Convert.ToInt32(arSplit[1]);
                return GetValueLocal(row, col);
            }
            
            return null;
        }

        public string[] GetRepeatingValues(int versionindex, string pathname, string itemname)
        {
            return null;
        }

        /// <summary>
        /// versionindex and pathname are ignored; only repeatcounter, used as the row index,
        /// matters.
        /// </summary>
        public void GetRepeatingValuesRow(int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
        {
            GetLastRepeatingValuesRow(pathname, repeatcounter, ref namearray, ref valarray);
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
            // Names are the column positions as strings; for the row ["a","b"] namearray becomes
            // ["0","1"]. For a row out of range, valarray is null and namearray keeps whatever the
            // caller passed.
            valarray = GetValuesLocal(repeatcounter);
            if (valarray != null)
            {
                namearray = new string[valarray.Length];
                for (int i = 0; i < valarray.Length; i++)
                {
                    namearray[i] = i.ToString();
                }
            }
        }

        /// <summary>
        /// Clearing the buffer makes later saves write nothing.
        /// </summary>
        public void Release()
        {
            m_oRowsList.Clear();
            this.buffer = null;
        }

        #endregion

        #region IGDocreader set metodusok(versionIndex nelkul, nincs szerepe, osszes tag hasonlo)

        public void SetValue(int versionindex, string sName, string sValue)
        {
        }

        public void SetValue(string sName, string sValue)
        {
        }

        public void SignDocument()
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
            // Returns the live row dictionary, not a copy.
            get { return m_oRowsList; }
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
            get { return GDocCommon.DocumentTypes.SeparatedText; }
        }

        #endregion
    }
}
