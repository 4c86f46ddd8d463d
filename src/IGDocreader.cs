/*
 * Common contract for document readers: loading from a file or a stream, saving to a stream or a
 * file, reading single values by name or version index, reading repeating rows as parallel name
 * and value arrays, setting values, signing and verifying, and releasing. The properties report
 * the loaded document, its source and zip file names, and its type. Implementations may leave many
 * members empty or returning null or false, as the readers here do.
 */
using System.IO;

namespace Telvovio.Support.DocumentEngine
{
    public interface IGDocreader
    {
        #region load save

        void LoadFromFile(string SourceFile);

        void LoadFromStream(Stream SourceStream);

        /// <summary>
        /// The given name is what SourceFileName reports afterwards.
        /// </summary>
        void LoadFromStream(Stream SourceStream, string sourcefilename);

        /// <summary>
        /// When compression is true, includefilename names the file inside the zipped output.
        /// </summary>
        Stream SaveToStream(bool compression, string includefilename);

        Stream SaveToStream();

        void SaveToFile(bool compression, string includefilename, string destinyfilename);

        void SaveToFile();

        #endregion

        #region get

        string GetValue(int versionindex, string itemname);

        string GetValue(int versionindex, int itemindex);

        string GetLastValue(string name);

        string[] GetRepeatingValues(int versionindex, string pathname, string itemname);

        /// <summary>
        /// Results come back through the ref arrays: valarray holds the values and namearray the
        /// matching names.
        /// </summary>
        void GetRepeatingValuesRow(int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray);

        string[] GetLastRepeatingValues(ref int versionindex, string pathname, string itemname);

        void GetLastRepeatingValuesRow(ref int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray);

        string[] GetLastRepeatingValues(string pathname, string itemname);

        void GetLastRepeatingValuesRow(string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray);

        #endregion

        #region set

        void SetValue(int versionindex, string sName, string sValue);

        void SetValue(string sName, string sValue);

        void SignDocument();

        #endregion

        /// <summary>
        /// Frees the loaded content; what it clears depends on the implementation.
        /// </summary>
        void Release();

        bool VerifySign(int versionindex);

        bool VerifySign(int versionindex, out Security.Service.GCertificate Certificate, out Security.Service.GSecServiceCommon.XmlSignMethodEnum SignatureMethod);

        #region properties

        /// <summary>
        /// The parsed document itself, whose type depends on the implementation, such as a row
        /// dictionary or an XmlDocument.
        /// </summary>
        object Document { get; }

        string SourceFileName { get; }

        string ZippedFileName { get; }

        bool IsSourceZipped { get; }

        string FormID { get; }

        string FormDate { get; }

        /// <summary>
        /// Identifies which reader produced the instance, for example SeparatedText or XmlDocument.
        /// </summary>
        GDocCommon.DocumentTypes FileType { get; }

        #endregion
    }
}
