/*
 * Implements IGDocreader for OpenOffice-type documents. The constructors hand a non-empty file
 * name or a non-null stream to the matching loader. The read, write, sign and verify members all
 * keep fixed results: every getter returns null or false, and FileType always reports OpenOffice.
 */
using System;
using System.IO;
using Telvovio.Security.Service;

namespace Telvovio.Support.DocumentEngine {
	public class GOpenOfficeForms : IGDocreader {
		/// <summary>
		/// Constructor with sourcefilename
		/// </summary>
		/// <param name="SourceFile"></param>
		public GOpenOfficeForms(string SourceFile) {
			// A null or empty file name skips loading entirely.
			if (SourceFile != null && SourceFile.Length > 0) {
				this.LoadFromFile(SourceFile);
			}
		}
		/// <summary>
		/// Constructor from stream
		/// </summary>
		/// <param name="sourceStream"></param>
		public GOpenOfficeForms(Stream SourceStream, string sourcefilename) {
			// A null stream skips loading; the file name is only used together with a stream.
			if (SourceStream != null) {
				this.LoadFromStream(SourceStream, sourcefilename);
			}
		}

		public void LoadFromFile(string SourceFile) {
		}

		public void LoadFromStream(Stream SourceStream) {
		}

		public void LoadFromStream(Stream SourceStream, string sourcefilename) {
		}

		/// <summary>
		/// Returns null whatever the compression flag or included file name.
		/// </summary>
		public Stream SaveToStream(bool compression, string includefilename) {
			return null;
		}

		public Stream SaveToStream() {
			return null;
		}

		public void SaveToFile(bool compression, string includefilename, string destinyfilename) {
		}

		public void SaveToFile() {
		}

		/// <summary>
		/// Returns null for every version index and item name.
		/// </summary>
		public string GetValue(int versionindex, string itemname) {
			return null;
		}

		public string GetValue(int versionindex, int itemindex) {
			return null;
		}

		public string GetLastValue(string name) {
			return null;
		}

		public string[] GetRepeatingValues(int versionindex, string pathname, string itemname) {
            return null;
		}

		public void GetRepeatingValuesRow(int versionindex, string pathname, int repeatcounter, 
			ref string[] namearray, ref string[] valarray) {
		}

		/// <summary>
		/// versionindex is passed by reference but left unchanged, and the result is null.
		/// </summary>
		public string[] GetLastRepeatingValues(ref int versionindex, string pathname, string itemname) {
            return null;
		}

		public void GetLastRepeatingValuesRow(ref int versionindex, string pathname, int repeatcounter, 
			ref string[] namearray, ref string[] valarray) {
		}

		public string[] GetLastRepeatingValues(string pathname, string itemname) {
			return null;
		}

		public void GetLastRepeatingValuesRow(string pathname, int repeatcounter, 
			ref string[] namearray, ref string[] valarray) {
		}

		public void SetValue(int versionindex, string sName, string sValue) {
		}

		public void SetValue(string sName, string sValue) {
		}

		public void SignDocument() {
		}

		public void Release() {
		}

		/// <summary>
		/// Always reports the version as not verified.
		/// </summary>
		public bool VerifySign(int versionindex) {
			bool bRetVal = false;
			return bRetVal;
		}
		public bool VerifySign(int versionindex, 
			out GCertificate Certificate,
			out GSecServiceCommon.XmlSignMethodEnum SignatureMethod) {
			// Out parameters must be assigned before returning, so they come back as null and
			// SmUnknown alongside the false result.
			Certificate = null;
			SignatureMethod = GSecServiceCommon.XmlSignMethodEnum.SmUnknown;
            return false;
		}
		#region Properties
		///<summary>
		/// Document Object
		/// </summary>
		public object Document {get{
			return null;
		}}
		public string SourceFileName {get{
			return null;
		}}
		///<summary>
		/// Zipped filename object
		/// </summary>
		public string ZippedFileName {get{
			return null;
		}}
		///<summary>
		/// Source is zipped
		/// </summary>
		public bool IsSourceZipped {
			get{
				return false;
			}
		}
		//form id
		public string FormID { get {
			return null;
		}}
		//form date
		public string FormDate { get {
			return null;
		}}
		//nazev typu 
		public GDocCommon.DocumentTypes FileType { 
			// The value is fixed for this class and does not depend on any loaded content.
			get{
				return GDocCommon.DocumentTypes.OpenOffice;
			}
		}
		#endregion

	}
}
