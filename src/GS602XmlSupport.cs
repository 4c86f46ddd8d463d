/*
 * Reads a form stored as nested XML-DSig signatures, turning each Signature into a GVersionItem
 * numbered from 0 for the outermost. Each item records its certificate, signed initial data,
 * fo:root template and any separately filled data. While parsing, the template under fm:formparams
 * supplies the form id, the creation date and the list of valid leaf paths in ItemNames. Lookups
 * search one version, or scan versions from index 0 upward, preferring filled data over initial
 * data over the template. SetValue writes only into a version's filled data node and accepts only
 * names present in ItemNames.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace Telvovio.Support.DocumentEngine {
	public class GS602XmlSupport : GXmlSupportMain {
		#region Members
		//document
		private XmlDocument m_oDocument = null;
		//XmlNamespaceManager
		private XmlNamespaceManager m_oS602XmlNamespaceManager = null;
		//FormParamsNode
		private XmlNode m_oFormParamsNode = null;
		//list of version items
		Dictionary<int, GVersionItem> m_oVersionItemList = new Dictionary<int, GVersionItem>();
		//list of value names
		Dictionary<int, string> m_oItemNames = new Dictionary<int, string>();
		//form id
		private string msFormID = string.Empty;
		//date
		private string msDate = string.Empty;
		#endregion
		//constructor
		public GS602XmlSupport(XmlDocument document) {
			this.m_oDocument = document;
			// Binds the prefixes every query in this class relies on before ParseDocument runs.
			this.m_oS602XmlNamespaceManager = this.GetS602NamespaceManager(this.m_oDocument);
			this.ParseDocument();
		}

		public GS602XmlSupport(XmlDocument document, XmlNamespaceManager NamespaceManager) {
			this.m_oDocument = document;
			// The caller's manager is used as given, so it must bind the dsig, d, fo and fm
			// prefixes; GetFormDataNode may add more prefixes to it.
			this.m_oS602XmlNamespaceManager = NamespaceManager;
			this.ParseDocument();
		}
		//parse document
		private void ParseDocument() {
			//clear collection
			this.m_oVersionItemList.Clear();
			this.m_oItemNames.Clear();
			XmlNode CurrentNode = null;
			// If no Signature node is found, the version list stays empty and every lookup returns
			// null.
			CurrentNode = SelectSubnode(this.m_oDocument, "/dsig:Signature", this.m_oS602XmlNamespaceManager);
			this.Parse(CurrentNode);
		}
		private void Parse(XmlNode CurrentNode) {
			//version item
			GVersionItem VersItem = null;
			//do parse
			if(CurrentNode != null) {
				VersItem = this.GetVerItem(CurrentNode);
				if(VersItem != null) {
					// Keys follow insertion order, so index 0 is the outermost signature and each
					// nested one gets the next number. The loops below rely on the keys running
					// from 0 to Count - 1.
					this.m_oVersionItemList.Add(m_oVersionItemList.Count, VersItem);
					// Recursion stops at the first signature without a nested
					// dsig:Object/dsig:Signature.
					this.Parse(VersItem.ChildNode);
				}
			}
		}
		//names
		private XmlNamespaceManager GetS602NamespaceManager(XmlDocument document) {
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);
			nsmgr.AddNamespace("dsig", "http://www.w3.org/2000/09/xmldsig#");
			nsmgr.AddNamespace("fo", "http://www.w3.org/1999/XSL/Format");
			nsmgr.AddNamespace("fm", "http://software602.cz/forms");
			nsmgr.AddNamespace("d", "http://software602.cz/sample");
			nsmgr.AddNamespace("pov", "http://www.telvovio.cz/pef/offline_vykaz/v_1.0.0.0");
			return nsmgr;
		}
		//read form ID and date
		public void ReadFormIdAndDate(XmlNode FormRootNode,XmlNamespaceManager NSManager, ref string sFormID, ref string sDate) {
			// Outputs are reset first, so a missing fm:formparams yields two empty strings; unlike
			// ReadDocumentIdAndDate, nothing is stored in the fields.
			sFormID = string.Empty;
			sDate = string.Empty;
			XmlNode FormParamsNode = SelectSubnode(FormRootNode, "fm:formparams", NSManager);
			if(FormParamsNode != null) {
				sFormID = GetAttributeValue(FormParamsNode, "form-id");
				sDate = GetAttributeValue(FormParamsNode, "creationdate");
			}
		}
		//parsing node
		private GVersionItem GetVerItem(XmlNode CurrentNode) {
			string foDataRootName = "";
			GVersionItem retVal = null;
			if(CurrentNode == null) { return null; }
			
			retVal = new GVersionItem(false);
			retVal.SignatureRoot = CurrentNode;
			//signature
			retVal.CertificateNode = SelectSubnode(CurrentNode, "/dsig:KeyInfo/dsig:X509Data/X509Certificate"
				, this.m_oS602XmlNamespaceManager);
			// The certificate is looked up first without a namespace prefix, then with the dsig
			// prefix.
			if(retVal.CertificateNode == null) {
				retVal.CertificateNode = SelectSubnode(CurrentNode, "/dsig:KeyInfo/dsig:X509Data/dsig:X509Certificate"
					, this.m_oS602XmlNamespaceManager);
			}
			retVal.ChildNode = SelectSubnode(CurrentNode, "/dsig:Object/dsig:Signature", this.m_oS602XmlNamespaceManager);
			//data 
			retVal.InitialDataNode = SelectSubnode(CurrentNode, "dsig:Object/d:root", this.m_oS602XmlNamespaceManager);
			// A d:sheet under the Object stands in when there is no d:root.
			if(retVal.InitialDataNode == null) {
				retVal.InitialDataNode = SelectSubnode(CurrentNode, "/dsig:Object/d:sheet",this.m_oS602XmlNamespaceManager);
			}
			retVal.FoRootNode = SelectSubnode(CurrentNode, "/dsig:Object/fo:root", this.m_oS602XmlNamespaceManager);
			//datanode
			if (retVal.FoRootNode != null)
			{
				// Each version with a fo:root overwrites the form params node, id and date. After
				// parsing they therefore hold the values of the most deeply nested such signature.
				ReadDocumentIdAndDate(retVal.FoRootNode);
				//get initial data node
				retVal.DefaultInitialDataNode = ParseData(retVal.FoRootNode, out foDataRootName);
				//initial data node
				//jestli to neni scanovane, nebo  sablona neobsahuje data, tak pouziju object/root(data)
				if (retVal.InitialDataNode == null) {
					retVal.InitialDataNode = retVal.DefaultInitialDataNode;
				}
			}
			retVal.FilledDataNode = null;
			// Children are scanned from last to first, so when several Object children hold data,
			// the last one becomes FilledDataNode.
			for(int counter= CurrentNode.ChildNodes.Count - 1;counter >=0 ; counter--) {
				if((CurrentNode.ChildNodes[counter].Name == "dsig:Object"||
					CurrentNode.ChildNodes[counter].Name == "Object") ) {
					string foDataRootPath = "";
					// An empty root name means a fixed sheet layout was found, and a name starting
					// with # is a non-element node such as #text; both fall back to /d:root. A
					// template root such as x:root gives the path /x:root, whose prefix
					// GetFormDataNode has already registered.
					if(foDataRootName.Trim().Length == 0) {
						foDataRootPath = "/d:root";
					}
					else if(foDataRootName.Trim().StartsWith("#")) {
						foDataRootPath = "/d:root";
					}
					else {
						foDataRootPath = "/" + foDataRootName;
					}
					retVal.FilledDataNode = SelectSubnode(CurrentNode.ChildNodes[counter],
						foDataRootPath , this.m_oS602XmlNamespaceManager);

				}
				if(retVal.FilledDataNode != null) {
					break;
				}
			}
			
			// SignedData is true exactly when no Object child yielded filled data.
			if(retVal.FilledDataNode != null) {
				retVal.SignedData = false;
			}
			else {
				retVal.SignedData = true;
			}
			return retVal;
		}
		//get form root node
		private XmlNode GetFormDataNode(XmlNode FormRootNode ,out XmlNode customxmlnode, out string DataNodeName) {
			customxmlnode = null;
			DataNodeName = "";
			XmlNode retNode = null;
			// Two fixed layouts are tried first: a sheet/data pair in the d namespace, then the
			// same pair in the pov namespace.
			XmlNode sheetNode = SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance/d:sheet/d:data" ,this.m_oS602XmlNamespaceManager);
			if(sheetNode == null) {
				sheetNode = SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance/pov:sheet/pov:data" ,this.m_oS602XmlNamespaceManager);
			}
			if(sheetNode == null) {
				// Fallback: the first element child of the instance whose local name is root, in
				// any letter case, becomes both the returned node and customxmlnode.
				sheetNode = SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance", this.m_oS602XmlNamespaceManager);
				if(sheetNode != null) {
					//find root
						foreach(XmlNode singleChildNode in sheetNode.ChildNodes) {
						string foPrefix = "";
						string foNodeName = "";
						// DataNodeName is overwritten for every child visited, so when no root
						// element is found it keeps the last child's name, which may start with #.
						DataNodeName = singleChildNode.Name;
						if(!DataNodeName.StartsWith("#")){
							string[] nodename = singleChildNode.Name.Split(':');
							if(nodename.Length == 1) { foNodeName = nodename[0];}
							else if(nodename.Length == 2) {
								foPrefix = nodename[0];
								foNodeName = nodename[1];
								// The prefix is bound to the child's namespace on the shared
								// manager so that later paths like /x:root resolve. Names
								// containing more than one colon leave foNodeName empty and are
								// never matched.
								m_oS602XmlNamespaceManager.AddNamespace(foPrefix, singleChildNode.NamespaceURI);
							}
							if((foNodeName.Length > 0)&&(foNodeName.Trim().ToUpper() == "ROOT")) {
								retNode = singleChildNode;
								customxmlnode = singleChildNode;
								break;
							}
						}					
					}
				}
				return retNode;
			}
			else {
				// With a fixed layout, the data node is returned while customxmlnode is the
				// enclosing sheet element.
				customxmlnode = SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance/d:sheet", this.m_oS602XmlNamespaceManager);
				if(customxmlnode == null) {
					customxmlnode = SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance/pov:sheet", this.m_oS602XmlNamespaceManager);
				}
			}
			return sheetNode;
		}
		//Parse from root node
		private XmlNode ParseData(XmlNode FormRootNode, out string DataNodeName) {
			XmlNode retNode = null;
			// The custom node, not the data node, becomes the caller's default initial data; the
			// data node only serves as the root for collecting item names.
			XmlNode sheetNode  = //with data
				this.GetFormDataNode(FormRootNode, out retNode, out DataNodeName);
			if(sheetNode != null) {
				this.ReadDataRecordNames(sheetNode, sheetNode, -1);
			}
			return retNode;
		}
		//read name and date of document
		private void ReadDocumentIdAndDate(XmlNode FormRootNode) {
			this.m_oFormParamsNode = SelectSubnode(FormRootNode, "fm:formparams", this.m_oS602XmlNamespaceManager);
			if(this.m_oFormParamsNode != null) {
				this.msFormID =GetAttributeValue(this.m_oFormParamsNode, "form-id");
				this.msDate = GetAttributeValue(this.m_oFormParamsNode, "creationdate"); 
			}
		}
		public string GetFormAttribute(string Attributename) {
			string retVal = "";
			retVal = GetAttributeValue(m_oFormParamsNode, Attributename);
			return retVal;
		}
		public string GetDataRootAttribute(string Attributename) {
			string retVal = "";
			if(this.VersionItemList != null) {
				// Later versions overwrite earlier results, so the most deeply nested version with
				// initial data wins; with none, the result stays empty.
				for(int i=0;i < this.m_oVersionItemList.Count ;i++ ) {
					if(this.m_oVersionItemList[i] == null) {
						continue;
					}
					if(this.m_oVersionItemList[i].InitialDataNode != null) {
						retVal = GetAttributeValue( m_oVersionItemList[i].InitialDataNode, Attributename);
					}
				}
			}
			return retVal;
		}
		public XmlNode GetDataRootNode() {
			XmlNode foDataRoot = null;
			if(this.VersionItemList != null) {
				// As above, the innermost version with initial data supplies the node; otherwise
				// the result is null.
				for(int i=0;i < this.m_oVersionItemList.Count ;i++ ) {
					if(this.m_oVersionItemList[i] == null) {
						continue;
					}
					//initial data
					if(this.m_oVersionItemList[i].InitialDataNode != null) {
						foDataRoot = this.m_oVersionItemList[i].InitialDataNode;
					}
				}
			}
			return foDataRoot;
		}
		//reading value names and value from node with parent recursive
		private void ReadDataRecordNames(XmlNode rootnode , XmlNode parentnode, int parentindex) {
			XmlNode xmlNode = null;
			int current_index = 0;
			int repeating_index_NAME = 0;
			if(parentnode.ChildNodes.Count > 0) {
				for(int counter = 0; counter < parentnode.ChildNodes.Count; counter++ ) {
					xmlNode = parentnode.ChildNodes[counter];
					// Node names beginning with #, such as text, whitespace and comment nodes, are
					// not values and are skipped.
					if(xmlNode.Name.Trim().ToUpper().StartsWith("#")) {
						//neni realne hodnota to nedavam
						continue;
					}
					// An element counts as a leaf only when it has no child nodes at all. An
					// element holding text has a #text child, so it is descended into and that
					// child is then skipped.
					if(xmlNode.ChildNodes.Count > 0) {
						//xml se skaluje od nejhlubsiho childnodu nahoru
						this.ReadDataRecordNames(rootnode, xmlNode, current_index);
					}
					else {
						string retVal = "";
						string NameTrace = "";
						// Climbs to rootnode building two paths: retVal joins the names with /,
						// and NameTrace is the same path with [repeating_index_NAME] after the
						// leaf name only. For an empty leaf c under a/b this gives a/b/c and
						// a/b/c[0].
						while(true) {
							if(xmlNode == null) {break;}
							if(xmlNode == rootnode) { break;}
							//delimiter
							if(retVal != "") {
								retVal = "/" + retVal;
							}
							if(NameTrace != "") {
								NameTrace = "/" + NameTrace;
							}
							retVal = xmlNode.Name + retVal;
							if(NameTrace == "") {
								NameTrace = xmlNode.Name + "[" + repeating_index_NAME.ToString() + "]";
							}
							else {
								NameTrace = xmlNode.Name + NameTrace;
							}
							xmlNode = xmlNode.ParentNode;
						}//wile
						// A path already present is stored in its indexed form instead, using a
						// counter local to this parent. Three empty item siblings therefore give
						// item, item[0] and item[1], and later versions repeating earlier paths
						// are indexed the same way.
						if(m_oItemNames.ContainsValue(retVal)) {
							//pokud uz obsahuje tento retezec dele cestu i s repeating indexem
							m_oItemNames.Add(m_oItemNames.Count, NameTrace);
							repeating_index_NAME++;
						}
						else {
							//uklada plnou celou cestu
							m_oItemNames.Add(m_oItemNames.Count, retVal);
						}
					}//if childnodes
				}//for
			}	
		}
		//node for index and name
		public XmlNode GetValueNodePrivate(int versionindex, string name, ref XmlNode parentnode ) {
			GVersionItem foItem = this.GetVersion(versionindex);
			XmlNode retVal = null;
			parentnode = null;
			if(foItem != null) {
				retVal = null;
				// Sources are tried in order: filled data, initial data, then the template's data
				// node. parentnode reports which source answered, and for the template it is the
				// fo:root node, not the data node.
				if((retVal == null)&&(foItem.FilledDataNode != null)) {
					retVal = GXmlSupportMain.SelectSubnode(foItem.FilledDataNode, '/' + name, this.m_oS602XmlNamespaceManager);
					if(retVal != null) {
						parentnode = foItem.FilledDataNode;
					}
				}
				if((retVal == null)&&(foItem.InitialDataNode != null)) {
					retVal = GXmlSupportMain.SelectSubnode(foItem.InitialDataNode, "/ " + name, this.m_oS602XmlNamespaceManager);
					if(retVal != null) {
						parentnode = foItem.InitialDataNode;
					}
				}
				if((retVal == null)&&(foItem.FoRootNode  != null)) {
					string foDataRootName = "";
					XmlNode foCustomDataNode = null;
					// GetFormDataNode runs again here and may register prefixes on the shared
					// manager once more.
					retVal = GXmlSupportMain.SelectSubnode(this.GetFormDataNode(foItem.FoRootNode, out foCustomDataNode, out foDataRootName), '/' + name, this.m_oS602XmlNamespaceManager);
					if(retVal != null) {
						parentnode = foItem.FoRootNode;
					}
				}
			}
			return retVal;
		}
		//repeating values
		public string[] GetRepeatingValues(int versionindex, string pathname, string itemname) {
			Dictionary<int, string> OutDictionary = new Dictionary<int, string>();
			string[] retVal = null;
			//parent node
			XmlNode ParentNode = null;
			XmlNode CurrentNode = null;
			//tohl abych tu nemusel kurvit na node name brutalni podminky
			XmlNode FirstNode = this.GetValueNodePrivate(
				versionindex, pathname, ref ParentNode);
			if(FirstNode == null) {
				return retVal;
			}
				
			string FirstNodeName = FirstNode.Name;
			//iteration
			
			foreach(XmlNode CycleNode in FirstNode.ParentNode.ChildNodes) {

				if(CycleNode.Name == FirstNodeName) {
					// A row lacking itemname contributes null, so result positions line up with
					// rows; three rows where the second lacks the item give [v1, null, v3].
					CurrentNode = GXmlSupportMain.SelectSubnode(CycleNode, itemname, this.m_oS602XmlNamespaceManager);
					if(CurrentNode != null) {
						OutDictionary.Add(OutDictionary.Count, CurrentNode.InnerText);
					}
					else {
						OutDictionary.Add(OutDictionary.Count, null);
					}
				}
			}
			if(OutDictionary.Count > 0) {
				int iIndex = 0;
				retVal = new string[OutDictionary.Count];
				foreach(string foValue in OutDictionary.Values) {
					retVal[iIndex] = foValue;
					iIndex++;
				}
			}
			return retVal;
		}
		//repeating values
		public void GetRepeatingValuesRow(int versionindex, string pathname, int repeatcounter,
			ref string[] namearray, ref string[] valarray) {
			//dicionaries
			Dictionary<int, string> OutDictionaryValue = new Dictionary<int, string>();
			Dictionary<int, string> OutDictionaryName = new Dictionary<int, string>();
			int counter = 0;
			valarray = null;
			namearray = null;
			//nodes
			XmlNode ParentNode = null;
			
			
			//tohl abych tu nemusel kurvit na node name brutalni podminky
			XmlNode FirstNode = this.GetValueNodePrivate(
				versionindex, pathname, ref ParentNode);
			if(FirstNode == null) {
				return;
			}
			
			string FirstNodeName = FirstNode.Name;
			//iteration
			foreach(XmlNode CycleNode in FirstNode.ParentNode.ChildNodes) {
				if(CycleNode.Name == FirstNodeName) {
					//selected row
					if(counter == repeatcounter) {
						//items
						foreach(XmlNode CycleNode1 in CycleNode.ChildNodes) {
							//value and name
							OutDictionaryValue.Add(OutDictionaryValue.Count, CycleNode1.InnerText);
							// Every child node of the chosen row adds its InnerText and the name
							// pathname/childname at the same position in the two arrays.
							OutDictionaryName.Add(OutDictionaryName.Count, pathname + "/" + CycleNode1.Name);
						}
						break;
					}
					counter++;
				}
						
			}
			//value
			if(OutDictionaryValue.Count > 0) {
				int iIndex = 0;
				valarray = new string[OutDictionaryValue.Count];
				foreach(string foValue in OutDictionaryValue.Values) {
					valarray[iIndex] = foValue;
					iIndex++;
				}
			}
			//names
			if(OutDictionaryName.Count > 0) {
				int iIndex = 0;
				namearray = new string[OutDictionaryName.Count];
				foreach(string foValue in OutDictionaryName.Values) {
					namearray[iIndex] = foValue;
					iIndex++;
				}
			}
		}
		//versionindex - na kterem versionindexu je hodnota
		public string[] GetLastRepeatingValues(ref int versionindex, string pathname, string itemname) {
			string[] retVal = null;
			// Scans from version 0 upward and stops at the first version with a result, leaving
			// versionindex there. With no hit it ends at the version count and null is returned.
			for(versionindex= 0; versionindex < m_oVersionItemList.Count; versionindex++) {
				retVal = this.GetRepeatingValues(versionindex, pathname, itemname);
				if(retVal != null) { break; }
			}
			return retVal;
		}
		//versionindex - na kterem versionindexu je hodnota
		public void GetLastRepeatingValuesRow(ref int versionindex, string pathname, int repeatcounter, 
			ref string[] namearray, ref string[] valarray) {
			//rest of document
			for(versionindex= 0; versionindex < m_oVersionItemList.Count; versionindex++) {
				this.GetRepeatingValuesRow(versionindex, pathname, repeatcounter, ref namearray, ref valarray);
				if(namearray != null) { break; }
			}
		}
		//version
		public GVersionItem GetVersion(int index) {
			GVersionItem retVal = null;
			// Out-of-range indexes, negative ones included, give null instead of throwing.
			if(this.VersionItemList != null && 
				(index >= 0 && index < this.VersionItemList.Count)) {
				retVal = VersionItemList[index];
			}
			return retVal;
		}
		//get xmlnode for a name
		public XmlNode GetLastValueNode(string name, ref int version, ref XmlNode parentnode) {
			XmlNode retVal = null;
			// Takes the first hit from version 0 upward; with no match, version ends equal to the
			// version count and parentnode is null.
			for(version = 0; version < m_oVersionItemList.Count; version++) {
				retVal = this.GetValueNodePrivate(version, name, ref parentnode);
				if(retVal != null) { break; }
			}
			return retVal;
		}
		//get xmlnode for a name
		public XmlNode GetLastValueNode(string name, ref int version) {
			version =-1;
			XmlNode parentnode = null;
			return this.GetLastValueNode(name, ref version, ref parentnode);
		}
		//nacist z pufnute sablonky
		public XmlNode GetDefaultValueNode(string Name, int version) {
			XmlNode retVal = null;
			// Only one version's initial data is searched, with a path relative to that node; a
			// negative version gives null.
			if(version >=0) {
				GVersionItem foItem = this.GetVersion(version);
				if((foItem != null) && (foItem.InitialDataNode != null)) {
					retVal = GXmlSupportMain.SelectSubnode(foItem.InitialDataNode, "./" + Name, this.m_oS602XmlNamespaceManager);
				}
			}
			return retVal;
		}
		//get xmlnode for a name
		public XmlNode GetValueNode(int versionindex,  string name) {
			XmlNode foParentNode = null;
			return this.GetValueNodePrivate(versionindex, name, ref foParentNode);
		}
		//create new filled data node
		private XmlNode CreateFilledDataNode(GVersionItem VersionItem) {
			
			// Builds an Object child holding a d:root, the shape GetVerItem finds when it falls
			// back to /d:root, so a later parse sees these values as filled data.
			XmlNode FoParentNode = GXmlSupportMain.CreateSubnode(VersionItem.SignatureRoot, "Object", this.m_oDocument, this.m_oS602XmlNamespaceManager);
			//create new
			return GXmlSupportMain.CreateSubnode(FoParentNode, "d:root", this.m_oDocument, this.m_oS602XmlNamespaceManager);
		}
		public XmlNode CreateNewSignatureSignatureNode() {
			return null;
		}
		//validni nazev
		private bool ValidItemName(string sName) {
			bool retVal = false;
			// The comparison is exact and case-sensitive against every collected path, indexed
			// forms included.
			foreach(string foItem in this.ItemNames.Values) {
				if(foItem == sName) {
					retVal = true;break;
				}
			}
			return retVal;
		}
		//set value
		public void SetValue(int versionindex, string sName, string sValue) {
			GVersionItem foVersionItem = this.GetVersion(versionindex);
			// Unknown names and out-of-range versions are ignored without any error.
			if(!ValidItemName(sName)) { return; }
			if(foVersionItem != null) {
				if(foVersionItem.FilledDataNode == null) {
					// Filled data is created on the first write, so the signed initial data is
					// left untouched.
					foVersionItem.FilledDataNode = this.CreateFilledDataNode(foVersionItem);
				}
				//node
				XmlNode foNode = GXmlSupportMain.SelectSubnode(foVersionItem.FilledDataNode, 
						sName, this.m_oS602XmlNamespaceManager);
				// When the node is absent, CreateSubnodePath builds it under the filled data node
				// before the text is set.
				if (foNode == null) {
					foNode = GXmlSupportMain.CreateSubnodePath(foVersionItem.FilledDataNode,
						sName, this.m_oDocument, this.m_oS602XmlNamespaceManager);
				}
				foNode.InnerText = sValue;
			}
		}
		#region Properties
		//VersionItemList
		public Dictionary<int, GVersionItem> VersionItemList { get {
			// Returns the live dictionary, so changes made by callers affect every lookup and
			// SetValue's name check.
			return this.m_oVersionItemList;
		}}
		//Coolection of item names with values
		public Dictionary<int, string> ItemNames { get {
			return this.m_oItemNames;
		}}
		//Property form params node
		public XmlNode FormParamsNode { get {
			return this.m_oFormParamsNode;
		}}
		//Form id
		public string FormID {
			get { 
				return this.msFormID;
			}
		}
		//form date
		public string FormDate
		{ get {
			return this.msDate;
		}}
		public XmlDocument Document { get{
			return this.m_oDocument;
		}}
		#endregion
		
	}
}
