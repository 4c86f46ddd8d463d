/*
 * Wraps a form XML document and exposes reading, writing and signature checks on its versions. The
 * document can come from a file, a stream or an already parsed XmlDocument. Loading detects a
 * zipped input, unzips it and remembers the inner entry name, so the parameterless SaveToStream
 * and SaveToFile write the document back in the same packaging to the original path. Item lookups,
 * version lists and form attributes are all delegated to the GS602XmlSupport instance built at
 * load time, which must exist before those members are used. GVersionItem holds the nodes that
 * make up one signed version.
 */
using Telvovio.General;
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using Telvovio.Security.Service;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;



namespace Telvovio.Support.DocumentEngine
{
	public class G602XmlForms : IGDocreader
	{
		/// <summary>
		/// Stays null when a constructor gets a null or empty file name or a null stream. Every
		/// member that delegates to it then fails on access; only XmlForm checks for null.
		/// </summary>
		private GS602XmlSupport m_oXSupport;
		/// <summary>
		/// Set by LoadFromStream when the input was zipped. Used as the default compression flag by
		/// the parameterless SaveToStream and SaveToFile.
		/// </summary>
		private bool m_bIsSourceZipped = false;
		private string m_sSourceFileName = string.Empty;
		/// <summary>
		/// Entry name reported by UnzipStream. It is reused as the archive entry name when saving
		/// with the default settings.
		/// </summary>
		private string m_sZippedFileName = string.Empty;


		public G602XmlForms(string SourceFile)
		{
			if (SourceFile != null && SourceFile.Length > 0)
			{
				this.LoadFromFile(SourceFile);
			}


		}
		public G602XmlForms(Stream SourceStream, string sourcefilename)
		{

			if (SourceStream != null)
			{
				this.LoadFromStream(SourceStream, sourcefilename);
			}



		}

		/// <summary>
		/// Uses the given document and namespace manager as they are. IsSourceZipped therefore
		/// stays false, and the default save writes plain XML to sourcefilename.
		/// </summary>
		public G602XmlForms(System.Xml.XmlDocument document, System.Xml.XmlNamespaceManager NamespaceManager, string sourcefilename)
		{
			m_sSourceFileName = sourcefilename;
			m_sZippedFileName = string.Empty;
			m_oXSupport = new GS602XmlSupport(document, NamespaceManager);
		}

		public void LoadFromFile(string SourceFile)
		{

			m_sZippedFileName = string.Empty;
			// The whole file is read into memory first. The memory stream is disposed once
			// LoadFromStream has parsed it.
			using (MemoryStream ms = GIoSupport.FileToStream(SourceFile))
			{
				// Passing SourceFile as the name makes the parameterless SaveToFile overwrite the
				// same path.
				this.LoadFromStream(ms, SourceFile);
			}



		}
		/// <summary>
		/// Resets all packaging state before loading, so a reused instance does not keep the zip
		/// flag or names of an earlier document. The source name is cleared here and only restored
		/// by the two-argument overload.
		/// </summary>
		public void LoadFromStream(Stream SourceStream)
		{
			XmlDocument xmldoc = null;
			m_sZippedFileName = string.Empty;
			m_sSourceFileName = string.Empty;
			m_bIsSourceZipped = false;
			if (GIoSupport.IsStreamZipped(SourceStream))
			{
				// UnzipStream fills m_sZippedFileName through ref. Parsing happens inside the
				// using block because the unzipped stream is disposed afterwards.
				using (MemoryStream ms = GIoSupport.UnzipStream(SourceStream, ref m_sZippedFileName))
				{
					//unziping
					m_bIsSourceZipped = true;


					xmldoc = new XmlDocument();
					// Whitespace is kept so the text of signed content stays as it was; XML
					// signature checks digest that text.
					xmldoc.PreserveWhitespace = true;
					xmldoc.Load(ms);

				}
			}
			else
			{

				xmldoc = new XmlDocument();
				xmldoc.PreserveWhitespace = true;
				xmldoc.Load(SourceStream);
			}


			m_oXSupport = new GS602XmlSupport(xmldoc);
		}
		public void LoadFromStream(Stream SourceStream, string sourcefilename)
		{
			this.LoadFromStream(SourceStream);
			// Assigned after the call because LoadFromStream(Stream) clears m_sSourceFileName.
			m_sSourceFileName = sourcefilename;
		}

		/// <summary>
		/// Returns a new MemoryStream that the caller owns. With compression, the saved XML is
		/// handed to ZipStream with includefilename as the entry name. Without it, the document is
		/// written straight into the result, leaving the position at its end.
		/// </summary>
		public Stream SaveToStream(bool compression, string includefilename)
		{
			MemoryStream Result = null;


			if (compression)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					m_oXSupport.Document.Save(ms);
					Result = GIoSupport.ZipStream(ms, includefilename);
				}

			}
			else
			{
				Result = new MemoryStream();

				m_oXSupport.Document.Save(Result);
			}


			return Result;



		}

		public Stream SaveToStream()
		{

			// Reproduces the packaging of the loaded input: zipped with the same entry name, or
			// plain.
			return SaveToStream(m_bIsSourceZipped, m_sZippedFileName);
		}

		public void SaveToFile(bool compression, string includefilename, string destinyfilename)
		{


			// The cast holds because both branches of SaveToStream produce a MemoryStream.
			using (MemoryStream tmpms = (MemoryStream)SaveToStream(compression, includefilename))
			{
				GIoSupport.StreamToFile(tmpms, destinyfilename);
			}





		}
		public void SaveToFile()
		{
			// Writes back to the path given at load time, or to the name passed to the XmlDocument
			// constructor.
			SaveToFile(m_bIsSourceZipped, m_sZippedFileName, m_sSourceFileName);


		}

		public XmlNode GetValueNode(int versionindex, string name)
		{
			return m_oXSupport.GetValueNode(versionindex, name);
		}
		/// <summary>
		/// Returns null for a missing item and the node's InnerText otherwise, so an item with no
		/// text gives an empty string rather than null.
		/// </summary>
		public string GetValue(int versionindex, string itemname)
		{
			XmlNode tmpnode = this.GetValueNode(versionindex, itemname);
			if (tmpnode == null)
			{
				return null;
			}
			else
			{
				return tmpnode.InnerText;
			}



		}
		public string GetValue(int versionindex, int itemindex)
		{
			// Maps a position in ItemNames to its path. Indexes outside 0 to Count-1 return null
			// instead of throwing.
			if (itemindex >= 0 & itemindex < m_oXSupport.ItemNames.Count)
			{
				XmlNode tmpnode = this.GetValueNode(versionindex, m_oXSupport.ItemNames[itemindex]);
				if (tmpnode == null)
				{
					return null;
				}
				else
				{
					return tmpnode.InnerText;
				}
			}
			else
			{
				return null;
			}



		}

		public string GetLastValue(string name, ref int version, ref XmlNode parentnode)
		{
			XmlNode tmpnode = m_oXSupport.GetLastValueNode(name, ref version, ref parentnode);
			if (tmpnode == null)
			{
				return null;
			}
			else
			{
				return tmpnode.InnerText;
			}


		}
		/// <summary>
		/// Takes the item from the version reported by GetLastValueNode. If that node's text is
		/// empty, it falls back to the same-named node under that version's initial data. Returns
		/// an empty string, not null, when the item is found nowhere.
		/// </summary>
		public string GetLastValue(string name)
		{
			int lastver = -1;
			XmlNode defaultnode = null;



			string Result = string.Empty;
			XmlNode node = m_oXSupport.GetLastValueNode(name, ref lastver);

			if (node != null)
			{
				Result = node.InnerText;
				if (Result == string.Empty)
				{
					defaultnode = m_oXSupport.GetDefaultValueNode(name, lastver);
					if (defaultnode != null)
					{
						Result = defaultnode.InnerText;
					}
				}
			}



			return Result;
		}


		public string[] GetRepeatingValues(int versionindex, string pathname, string itemname)
		{

			return m_oXSupport.GetRepeatingValues(versionindex, pathname, itemname);
		}
		public void GetRepeatingValuesRow(int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
		{
			m_oXSupport.GetRepeatingValuesRow(versionindex, pathname, repeatcounter, ref namearray, ref valarray);

		}

		public string[] GetLastRepeatingValues(ref int versionindex, string pathname, string itemname)
		{



			return m_oXSupport.GetLastRepeatingValues(ref versionindex, pathname, itemname);





		}
		public void GetLastRepeatingValuesRow(ref int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
		{
			m_oXSupport.GetLastRepeatingValuesRow(ref versionindex, pathname, repeatcounter, ref namearray, ref valarray);


		}
		public string[] GetLastRepeatingValues(string pathname, string itemname)
		{
			// The starting value is overwritten by the search, and the version found is discarded.
			int lastver = -1;

			return GetLastRepeatingValues(ref lastver, pathname, itemname);





		}
		public void GetLastRepeatingValuesRow(string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
		{
			int lastver = -1;
			GetLastRepeatingValuesRow(ref lastver, pathname, repeatcounter, ref namearray, ref valarray);


		}
		/// <summary>
		/// Set item in some version
		/// if not exists then adds new one
		/// </summary>
		/// <param name="versionindex"></param>
		/// <param name="sName"></param>
		/// <param name="sValue"></param>
		public void SetValue(int versionindex, string sName, string sValue)
		{
			m_oXSupport.SetValue(versionindex, sName, sValue);

		}
		public void SetValue(string sName, string sValue)
		{
			// Always writes into version 0.
			m_oXSupport.SetValue(0, sName, sValue);

		}

		public void SignDocument()
		{


		}
		/// <summary>
		/// Verify singnature of version  item
		/// </summary>
		/// <param name="versionindex">version index</param>
		/// <returns>true if signature based on form content is volid</returns>
		public bool VerifySign(int versionindex)
		{
			bool Result = false;
			if (versionindex >= 0 && versionindex < VersionItemList.Count)
			{
				GVersionItem verItem = VersionItemList[versionindex];
				// Only a version whose signature root has a SignedInfo child in the XML signature
				// namespace is checked; any other version reports false. SignedXml is built over
				// the whole form so references inside the signature resolve against it.
				if (verItem != null && verItem.SignatureRoot["SignedInfo", SignedXml.XmlDsigNamespaceUrl] != null)
				{
					SignedXml signedXml = new SignedXml(XmlForm);
					signedXml.LoadXml((XmlElement)(verItem.SignatureRoot));
					Result = CheckSignatureWithCertificate(signedXml);
				}
			}
			return Result;
		}

		/// <summary>
		/// Tries each X.509 certificate carried in the signature's KeyInfo and returns true at the
		/// first one that verifies. Passing false to CheckSignature makes it validate the
		/// certificate as well as the signature value, so a correct signature with an unaccepted
		/// certificate still fails. Returns false when KeyInfo is missing or no certificate
		/// matches.
		/// </summary>
		internal static bool CheckSignatureWithCertificate(SignedXml signedXml)
		{
			if (signedXml.KeyInfo == null)
			{
				return false;
			}
			foreach (KeyInfoClause clause in signedXml.KeyInfo)
			{
				KeyInfoX509Data x509Data = clause as KeyInfoX509Data;
				if (x509Data == null || x509Data.Certificates == null)
				{
					continue;
				}
				foreach (X509Certificate certificate in x509Data.Certificates)
				{
					// Certificates that are not already X509Certificate2 are wrapped, since
					// CheckSignature takes that type.
					X509Certificate2 certificate2 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
					if (signedXml.CheckSignature(certificate2, false))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Delegates to GXmlSignature, which also reports the signing certificate and method. For
		/// an out-of-range index the outputs stay null and SmUnknown and the result is false.
		/// </summary>
		public bool VerifySign(int versionindex, out GCertificate Certificate, out GSecServiceCommon.XmlSignMethodEnum SignatureMethod)
		{
			bool Result = false;
			Certificate = null;
			SignatureMethod = GSecServiceCommon.XmlSignMethodEnum.SmUnknown;
			if (versionindex >= 0 && versionindex < VersionItemList.Count)
			{
				GVersionItem verItem = VersionItemList[versionindex];
				if (verItem != null)
				{
					XmlNode SigNode = verItem.SignatureRoot;
					GXmlSignature GXmlSign = new GXmlSignature();

					Result = GXmlSign.Verify(XmlForm, SigNode, out Certificate, out SignatureMethod);
				}
			}
			return Result;
		}
		/// <summary>
		/// Same as the single-certificate overload but reports every certificate found. The array
		/// starts empty, not null, so callers can enumerate it even when verification is skipped.
		/// </summary>
		public bool VerifySign(int versionindex, out GCertificate[] Certificates, out GSecServiceCommon.XmlSignMethodEnum SignatureMethod)
		{
			bool Result = false;
			Certificates = new GCertificate[] { };
			SignatureMethod = GSecServiceCommon.XmlSignMethodEnum.SmUnknown;
			if (versionindex >= 0 && versionindex < VersionItemList.Count)
			{
				GVersionItem verItem = VersionItemList[versionindex];
				if (verItem != null)
				{
					XmlNode SigNode = verItem.SignatureRoot;
					GXmlSignature GXmlSign = new GXmlSignature();

					Result = GXmlSign.Verify(XmlForm, SigNode, out Certificates, out SignatureMethod);
				}
			}
			return Result;
		}
		public string GetFormAttribute(string AttrName)
		{
			return m_oXSupport.GetFormAttribute(AttrName);
		}
		public string GetDataRootAttribute(string Attributename)
		{
			return m_oXSupport.GetDataRootAttribute(Attributename);
		}
		public XmlNode GetDataRootNode()
		{
			return m_oXSupport.GetDataRootNode();
		}
		public  void Release()
		{

		}

		public object Document
		{
			get { return m_oXSupport.Document; }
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
			get { return m_bIsSourceZipped; }
		}
		public Dictionary<int, GVersionItem> VersionItemList
		{
			get
			{
				return m_oXSupport.VersionItemList;
			}
		}
		public Dictionary<int, string> ItemNames
		{
			get
			{
				return m_oXSupport.ItemNames;
			}
		}
		public string FormID
		{
			get
			{
				return m_oXSupport.FormID;
			}
		}
		public string FormDate
		{
			get
			{
				return m_oXSupport.FormDate;
			}
		}
		/// <summary>
		/// The only accessor that tolerates an instance with no loaded document, returning null.
		/// </summary>
		public XmlDocument XmlForm
		{
			get
			{
				if (m_oXSupport != null)
				{
					return m_oXSupport.Document;
				}

				return null;
			}

		}

		public GDocCommon.DocumentTypes FileType
		{
			get { return GDocCommon.DocumentTypes.S602Xml; }
		}
	}
	/// <summary>
	/// Holds the nodes found for one signature level of the form: the signature element, its
	/// certificate, the nested signature of the next version, the layout root and the data nodes.
	/// The parser fills the node properties after construction.
	/// </summary>
	public class GVersionItem : IGObject
	{

		bool m_bSignedData = false;
		bool m_bNewVersion = false;
		GCertificate m_oCertificate = null;

		XmlNode m_oSignatureRoot = null;
		XmlNode m_oFoRootNode = null;
		XmlNode m_oCertificateNode = null;
		XmlNode m_oChildNode = null;
		XmlNode m_oInitialDataNode = null;
		XmlNode m_oFilledDataNode = null;
		XmlNode m_oDefaultInitialDataNode = null;

		public GVersionItem(bool NewVersion)
		{
			m_bNewVersion = NewVersion;

		}
		public GVersionItem(bool NewVersion, GCertificate Certificate)
		{
			m_oCertificate = Certificate;
			m_bNewVersion = NewVersion;

		}

		public bool SignedData
		{
			get { return m_bSignedData; }
			set { m_bSignedData = value; }
		}

		bool NewVersion
		{
			get { return m_bNewVersion; }
			set { m_bNewVersion = value; }
		}
		public GCertificate Certificate
		{
			get { return m_oCertificate; }
			set { m_oCertificate = value; }
		}

		public XmlNode SignatureRoot
		{
			get { return m_oSignatureRoot; }
			set { m_oSignatureRoot = value; }
		}
		public XmlNode FoRootNode
		{
			get { return m_oFoRootNode; }
			set { m_oFoRootNode = value; }
		}
		public XmlNode CertificateNode
		{
			get { return m_oCertificateNode; }
			set { m_oCertificateNode = value; }
		}
		public XmlNode ChildNode
		{
			get { return m_oChildNode; }
			set { m_oChildNode = value; }
		}
		public XmlNode InitialDataNode
		{
			get { return m_oInitialDataNode; }
			set { m_oInitialDataNode = value; }
		}
		public XmlNode FilledDataNode
		{
			get { return m_oFilledDataNode; }
			set { m_oFilledDataNode = value; }
		}
		public XmlNode DefaultInitialDataNode
		{
			get { return m_oDefaultInitialDataNode; }
			set { m_oDefaultInitialDataNode = value; }
		}
	}




}
