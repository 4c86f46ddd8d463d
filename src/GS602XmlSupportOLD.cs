/*
 * Parses a form document made of nested XML signatures into a list of versions and a flat list of
 * item paths, then reads and writes item values by path. The constructor runs ParseDocument, which
 * starts at the top-level dsig:Signature and follows each version's nested signature, numbering
 * versions 0, 1, 2 from the outside in. While parsing, the layout part of each version supplies
 * the form id, creation date and a data template whose leaf nodes become ItemNames. Value lookups
 * search a version's filled data, then its initial data, then the layout's data. The "last"
 * lookups scan versions from 0 upward and stop at the first hit.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Telvovio.Security.Service;
using Telvovio.General;
using System.Security.Cryptography.Xml;



namespace Telvovio.Support.DocumentEngine
{
    public class GS602XmlSupportOLD : GXmlSupportMain
    {
        private XmlDocument m_oDocument = null;
        private XmlNamespaceManager m_oS602XmlNamespaceManager = null;
        /// <summary>
        /// Keys run consecutively from 0 in parse order, so the dictionary is used like an array;
        /// GetVersion and every loop here rely on that.
        /// </summary>
        private Dictionary<int, GVersionItem> m_oVersionItemList = new Dictionary<int, GVersionItem>();
        /// <summary>
        /// Item paths relative to a data root, keyed 0 to n-1. They are the only names SetValue
        /// accepts.
        /// </summary>
        private Dictionary<int, string> m_oItemNames = new Dictionary<int, string>();

        /// <summary>
        /// Reassigned for every version that has a layout root, even when no formparams is found
        /// there, so it reflects the last such version parsed and may be null. msFormID and msDate
        /// change only when formparams exists.
        /// </summary>
        XmlNode m_oFormParamsNode = null;
        string msFormID = string.Empty;
        string msDate = string.Empty;

        public GS602XmlSupportOLD(XmlDocument document)
        {
            m_oDocument = document;
            m_oS602XmlNamespaceManager = GetS602NamespaceManager(m_oDocument);
            ParseDocument();



        }
        /// <summary>
        /// Every query in this class uses the dsig, fo, fm and d prefixes, so the caller's manager
        /// must bind all four.
        /// </summary>
        public GS602XmlSupportOLD(XmlDocument document, XmlNamespaceManager NamespaceManager)
        {
            m_oDocument = document;
            m_oS602XmlNamespaceManager = NamespaceManager;
            ParseDocument();
        }






        /// <summary>
        /// Clears both lists first so parsing again does not duplicate entries. Without a top-level
        /// signature both lists stay empty.
        /// </summary>
        private  void ParseDocument()
        {
            m_oVersionItemList.Clear();
            m_oItemNames.Clear();

            XmlNode SigpointerInitial = GXmlSupportMain.SelectSubnode(m_oDocument, "/dsig:Signature", m_oS602XmlNamespaceManager);

            Parse(SigpointerInitial);

        }


        /// <summary>
        /// Each recursion level adds one version and then descends into its nested signature.
        /// Recursion ends at the first level whose ChildNode is null, so the depth equals the
        /// signature nesting.
        /// </summary>
        private void Parse(XmlNode CurrentNode)
        {
            GVersionItem item = null;
            if (CurrentNode != null)
            {
                item = GetVerItem(CurrentNode);
                if (item != null)
                {
                    // The key is the count before adding: the outermost signature gets 0, the one
                    // nested in it gets 1.
                    m_oVersionItemList.Add(m_oVersionItemList.Count, item);


                    Parse(item.ChildNode);


                }

            }


        }


        /// <summary>
        /// retrieves S602 XML namespace manager for quering XmlDocument
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private XmlNamespaceManager GetS602NamespaceManager(XmlDocument document)
        {
            // Binds dsig to the XML signature namespace and fo to the XSL formatting namespace. It
            // also binds the fm and d form namespaces used by the queries below.
            XmlNamespaceManager Result = new XmlNamespaceManager(document.NameTable);
            Result.AddNamespace("dsig", "http://www.w3.org/2000/09/xmldsig#");
            Result.AddNamespace("fo", "http://www.w3.org/1999/XSL/Format");
            Result.AddNamespace("fm", "http://software602.cz/forms");
            Result.AddNamespace("d", "http://software602.cz/sample");
            return Result;
        }

        /// <summary>
        /// A standalone helper that leaves the instance fields untouched. Both outputs are reset to
        /// empty and stay empty when FormRootNode has no formparams child.
        /// </summary>
        public void ReadFormIdAndDate(XmlNode FormRootNode, XmlNamespaceManager NSManager, ref string sFormID, ref string sDate)
        {
            sFormID = string.Empty;
            sDate = string.Empty;
            XmlNode paramsnode = GXmlSupportMain.SelectSubnode(FormRootNode, "fm:formparams", NSManager);
            if (paramsnode != null)
            {

                sFormID = GXmlSupportMain.GetAttributeValue(paramsnode, "form-id");
                sDate = GXmlSupportMain.GetAttributeValue(paramsnode, "creationdate");
            }


        }

        private GVersionItem GetVerItem(XmlNode CurrentNode)
        {
            GVersionItem item = null;


            if (CurrentNode == null)
            {
                return null;


            }

            item = new GVersionItem(false);
            item.SignatureRoot = CurrentNode;

            // Looks for the certificate element without a prefix first, then with the dsig prefix.
            item.CertificateNode = GXmlSupportMain.SelectSubnode(CurrentNode, "/dsig:KeyInfo/dsig:X509Data/X509Certificate", m_oS602XmlNamespaceManager);
            if (item.CertificateNode == null)
            {
                item.CertificateNode = GXmlSupportMain.SelectSubnode(CurrentNode, "/dsig:KeyInfo/dsig:X509Data/dsig:X509Certificate", m_oS602XmlNamespaceManager);
            }


            // A null here ends the recursion in Parse, marking this as the innermost version.
            item.ChildNode = GXmlSupportMain.SelectSubnode(CurrentNode, "/dsig:Object/dsig:Signature", m_oS602XmlNamespaceManager);


            // Initial data is taken from a d:root, else from a d:sheet, inside an Object of this
            // signature.
            item.InitialDataNode = GXmlSupportMain.SelectSubnode(CurrentNode, "dsig:Object/d:root", m_oS602XmlNamespaceManager);
            if (item.InitialDataNode == null)
            {
                item.InitialDataNode = GXmlSupportMain.SelectSubnode(CurrentNode, "/dsig:Object/d:sheet", m_oS602XmlNamespaceManager);
            }

            item.FoRootNode = GXmlSupportMain.SelectSubnode(CurrentNode, "/dsig:Object/fo:root", m_oS602XmlNamespaceManager);

            if (item.FoRootNode != null)
            {
                // Updates the shared form id, date and params node, so a later version with a
                // layout root overwrites values taken from an earlier one.
                ReadDocumentIdAndDate(item.FoRootNode);

                // Registers item names as a side effect and keeps the template node. The template
                // also stands in as initial data when the version carries none of its own.
                item.DefaultInitialDataNode = ParseData(item.FoRootNode);
                if (item.InitialDataNode == null)
                {
                    item.InitialDataNode = item.DefaultInitialDataNode;
                }






            }



            item.FilledDataNode = null;
            // Walks the children from last to first and takes the d:root of the last Object that
            // has one. For example, with Objects A then B where both hold a d:root, B is used. The
            // element name is matched with and without the dsig prefix.
            for (int i = CurrentNode.ChildNodes.Count - 1; i >= 0; i--)
            {
                if (CurrentNode.ChildNodes[i].Name == "dsig:Object" || CurrentNode.ChildNodes[i].Name == "Object")
                {
                    item.FilledDataNode = GXmlSupportMain.SelectSubnode(CurrentNode.ChildNodes[i], "/d:root", m_oS602XmlNamespaceManager);
                }
                if (item.FilledDataNode != null)
                {
                    break;
                }
            }


            return item;
        }

        /// <summary>
        /// Prefers sheet/data under the model instance, returning the enclosing d:sheet through
        /// customxmlnode. Otherwise it takes the first instance child whose name starts with "d:"
        /// as both the result and customxmlnode. When neither exists, both are null.
        /// </summary>
        private XmlNode GetFormDataNode(XmlNode FormRootNode, out XmlNode customxmlnode)
        {
            customxmlnode = null;
            XmlNode node = null;
            XmlNode tmpnode = GXmlSupportMain.SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance/d:sheet/d:data", m_oS602XmlNamespaceManager);
            if (tmpnode == null)
            {

                tmpnode = GXmlSupportMain.SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance", m_oS602XmlNamespaceManager);
                if (tmpnode != null)
                {
                    foreach (XmlNode xnode in tmpnode.ChildNodes)
                    {
                        if (xnode.Name.StartsWith("d:"))
                        {
                            node = xnode;
                            customxmlnode = xnode;
                            break;
                        }
                    }

                }

                return node;
            }
            customxmlnode = GXmlSupportMain.SelectSubnode(FormRootNode, "./fm:formparams/fm:model/fm:instance/d:sheet", m_oS602XmlNamespaceManager);

            return tmpnode;

        }

        /// <summary>
        /// Collects item names from the data node but returns customxmlnode. In the sheet case the
        /// stored template is therefore the d:sheet, one level above the d:data the names were read
        /// from.
        /// </summary>
        private XmlNode ParseData(XmlNode FormRootNode)
        {
            XmlNode node = null;
            XmlNode tmpnode = GetFormDataNode(FormRootNode, out node);



            if (tmpnode != null)
            {
                // The start node is also passed as rootnode, so every collected path is relative
                // to it.
                ReadDataRecordNames(tmpnode, tmpnode, -1);

            }

            return node;



        }

        private void ReadDocumentIdAndDate(XmlNode FormRootNode)
        {

            this.m_oFormParamsNode = GXmlSupportMain.SelectSubnode(FormRootNode, "fm:formparams", m_oS602XmlNamespaceManager);
            if (m_oFormParamsNode != null)
            {

                msFormID = GXmlSupportMain.GetAttributeValue(m_oFormParamsNode, "form-id");
                msDate = GXmlSupportMain.GetAttributeValue(m_oFormParamsNode, "creationdate");
            }


        }

        /// <summary>
        /// Reads from the formparams node of the last parsed version that had a layout root.
        /// </summary>
        public string GetFormAttribute(string Attributename)
        {

            return GXmlSupportMain.GetAttributeValue(m_oFormParamsNode, Attributename);
        }

        /// <summary>
        /// Visits every version in order and keeps the value from the last one with initial data,
        /// so the innermost such version wins. Returns an empty string when no version has initial
        /// data.
        /// </summary>
        public string GetDataRootAttribute(string Attributename)
        {
            string Result = "";
            if (m_oVersionItemList != null)
            {
                for (int i = 0; i < m_oVersionItemList.Count; i++)
                {
                    GVersionItem verItem = m_oVersionItemList[i];
                    if (verItem.InitialDataNode != null)
                    {
                        Result = GXmlSupportMain.GetAttributeValue(verItem.InitialDataNode, Attributename);



                    }

                }
            }
            return Result;
        }
        public XmlNode GetDataRootNode()
        {
            // Same rule as GetDataRootAttribute: the initial data node of the innermost version
            // that has one, or null.
            XmlNode Result = null;
            if (m_oVersionItemList != null)
            {
                for (int i = 0; i < m_oVersionItemList.Count; i++)
                {
                    GVersionItem verItem = m_oVersionItemList[i];
                    if (verItem.InitialDataNode != null)
                    {
                        Result = verItem.InitialDataNode;


                    }

                }
            }
            return Result;
        }


        /// <summary>
        /// Recursively records paths of childless nodes below rootnode, skipping whitespace nodes.
        /// A node with children is descended into only when its first child is not a text node. An
        /// element whose first child is text is neither recorded nor descended into. parentindex
        /// and currentindex do not affect the result.
        /// </summary>
        private void ReadDataRecordNames(XmlNode rootnode, XmlNode parentnode, int parentindex)
        {


            XmlNode item = null;
            int currentindex = 0;



            if (parentnode.ChildNodes.Count > 0)
            {

                for (int i = 0; i < parentnode.ChildNodes.Count; i++)
                {
                    item = parentnode.ChildNodes[i];
                    if (item.ChildNodes.Count > 0)
                    {
                        if ((item.ChildNodes[0].Name.Trim()).ToUpper() != "#TEXT")
                        {
                            ReadDataRecordNames(rootnode, item, currentindex);

                        }
                    }
                    else
                    {
                        if ((item.Name.Trim()).ToUpper() != "#WHITESPACE")
                        {
                            string xItemName = string.Empty;

                            // Builds the path by climbing parent links up to rootnode, joining
                            // names with slashes. For example, an empty d:b inside d:a inside
                            // rootnode becomes "d:a/d:b".
                            while (item != null)
                            {
                                if (item == rootnode)
                                {
                                    break;
                                }

                                if (xItemName != string.Empty)
                                {
                                    xItemName = "/" + xItemName;
                                }
                                xItemName = item.Name + xItemName;
                                item = item.ParentNode;



                            }


                            // No duplicate check is made: a path that occurs twice in the template
                            // is added twice under different keys.
                            m_oItemNames.Add(m_oItemNames.Count, xItemName);


                        }
                    }
                }

            }

        }

        // Metoda vrátí uzel položky ze zadané verze
        // Parametry: - index verze dokumentu, jehož položky mají být použity
        //            - název hledané položky v dokumentu
        // Návratová hodnota: - pokud je požadovaná položka nalezena, vrací její uzel
        //                    - pokud položka nalezena není, vrací hodnotu NULL


        public XmlNode GetValueNodePrivate(int versionindex, string name, ref XmlNode parentnode)
        {

            // Returns null, with parentnode null, for an out-of-range version. Filled data is
            // searched first, so values written by SetValue override the initial data, which in
            // turn overrides the layout's data. parentnode reports which of the three sources
            // matched.
            GVersionItem version = GetVersion(versionindex);

            XmlNode tmpnode = null;
            parentnode = null;
            if (version != null)
            {
                tmpnode = null;
                if (tmpnode == null && version.FilledDataNode != null)
                {
                    tmpnode = GXmlSupportMain.SelectSubnode(version.FilledDataNode, "/" + name, m_oS602XmlNamespaceManager);
                    if (tmpnode != null)
                    {
                        parentnode = version.FilledDataNode;
                    }

                }
                if (tmpnode == null && version.InitialDataNode != null)
                {
                    tmpnode = GXmlSupportMain.SelectSubnode(version.InitialDataNode, "/ " + name, m_oS602XmlNamespaceManager);
                    if (tmpnode != null)
                    {
                        parentnode = version.InitialDataNode;
                    }

                }
                if (tmpnode == null && version.FoRootNode != null)
                {

                    XmlNode xformnode = null;
                    // Searches the data node of the layout part found by GetFormDataNode, and
                    // reports FoRootNode as the parent.
                    tmpnode = GXmlSupportMain.SelectSubnode(GetFormDataNode(version.FoRootNode, out xformnode), "/" + name, m_oS602XmlNamespaceManager);
                    if (tmpnode != null)
                    {
                        parentnode = version.FoRootNode;
                    }




                }





            }
            return tmpnode;




        }


        /// <summary>
        /// get collection of all values for specific repeating group
        /// </summary>
        /// <param name="versionindex">version index</param>
        /// <param name="pathname">pathname for finding set of  repated items</param>
        /// <param name="itemname">itemname for retrieving particular repeated item</param>
        /// <returns></returns>
        public string[] GetRepeatingValues(int versionindex, string pathname, string itemname)
        {
            Dictionary<int, string> resulttmp = new Dictionary<int, string>();
            string[] Result = null;


            XmlNode xpointernode = null;
            XmlNode tmpnode = null;
            // pathname locates one occurrence of the repeating element, and all same-named
            // siblings of it are treated as rows. itemname is looked up inside each row, adding
            // null when a row lacks it, so array positions match row order. For example, three
            // d:row siblings where the second lacks the item give [x1, null, x3].
            XmlNode repeatnode = GetValueNodePrivate(versionindex, pathname, ref xpointernode);
            if (repeatnode == null || repeatnode.ParentNode == null)
            {
                return Result;
            }

            string itemName = repeatnode.Name;
            foreach (XmlNode childnode in repeatnode.ParentNode.ChildNodes)
            {
                if (childnode.Name == itemName)
                {
                    tmpnode = GXmlSupportMain.SelectSubnode(childnode, itemname, m_oS602XmlNamespaceManager);
                    if (tmpnode != null)
                    {
                        resulttmp.Add(resulttmp.Count, tmpnode.InnerText);
                    }
                    else
                    {
                        resulttmp.Add(resulttmp.Count, null);
                    }

                }

            }
            // The located occurrence is itself one of the rows, so the result is null only when
            // pathname is not found at all.
            if (resulttmp.Count > 0)
            {
                int i = 0;
                Result = new string[resulttmp.Count];
                foreach (string xvalue in resulttmp.Values)
                {
                    Result[i] = xvalue;
                    i = i + 1;
                }


            }



            return Result;





        }
        /// <summary>
        /// get collection of all values for specific repeating group
        /// </summary>
        /// <param name="versionindex">version index</param>
        /// <param name="pathname">pathname for finding set of  repated items</param>
        /// <param name="repeatcounter">specific repated counter</param>
        /// <param name="namearray">returns array of full names of the items</param>
        /// <param name="valarray">returns array of values of items</param> 
        public void GetRepeatingValuesRow(int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
        {
            Dictionary<int, string> resulttmp = new Dictionary<int, string>();
            Dictionary<int, string> valuestmp = new Dictionary<int, string>();
            int curcounter = 0;
            valarray = null;
            namearray = null;
            XmlNode xpointernode = null;
            XmlNode repeatnode = GetValueNodePrivate(versionindex, pathname, ref xpointernode);
            if (repeatnode == null || repeatnode.ParentNode == null)
            {
                return;
            }

            // Rows are counted from 0 among the same-named siblings. Every child node of the
            // chosen row contributes a value and a name, text and whitespace nodes included. Names
            // are pathname plus "/" plus the child's name: with pathname "d:rows/d:row", row 1 and
            // child d:x, the name is "d:rows/d:row/d:x". Both arrays stay null when repeatcounter
            // is past the last row.
            string itemName = repeatnode.Name;
            foreach (XmlNode xrow in repeatnode.ParentNode.ChildNodes)
            {
                if (xrow.Name == itemName)
                {
                    if (curcounter == repeatcounter)
                    {


                        foreach (XmlNode xrownode in xrow.ChildNodes)
                        {
                            valuestmp.Add(valuestmp.Count, xrownode.InnerText);
                            resulttmp.Add(resulttmp.Count, pathname + "/" + xrownode.Name);

                        }
                        break;


                    }
                    else
                    {
                        curcounter = curcounter + 1;
                    }

                }

            }


            //mohli jsme pridelat sekvence a predat do ValArray
            if (valuestmp.Count > 0)
            {
                int i = 0;
                valarray = new string[valuestmp.Count];
                foreach (string xvalue in valuestmp.Values)
                {
                    valarray[i] = xvalue;
                    i = i + 1;
                }


            }
            //mohli jsme pridelat sekvence pojmenovani  a predat do ValArray
            if (resulttmp.Count > 0)
            {
                int i = 0;
                namearray = new string[resulttmp.Count];
                foreach (string xvalue in resulttmp.Values)
                {
                    namearray[i] = xvalue;
                    i = i + 1;
                }


            }


        }


        /// <summary>
        /// Get array of all repeating items values
        /// </summary>
        /// <param name="versionindex"> get version index where values were found</param>
        /// <param name="pathname">patch name for any item in repeating group</param>
        /// <param name="itemname">name of particular item in that group</param>
        /// <returns></returns>
        public string[] GetLastRepeatingValues(ref int versionindex, string pathname, string itemname)
        {
            string[] Result = null;
            // The incoming index is ignored. The scan starts at 0 and stops at the first version
            // with a match; with no match, versionindex ends equal to the version count and the
            // result is null.
            versionindex = 0;
            while (versionindex < m_oVersionItemList.Count)
            {
                Result = GetRepeatingValues(versionindex, pathname, itemname);
                if (Result != null)
                {
                    break;
                }
                versionindex = versionindex + 1;
            }



            return Result;






        }

        /// <summary>
        /// Get array of all repeating items values
        /// </summary>
        /// <param name="versionindex"> get version index where values were found</param>
        /// <param name="pathname">patch name for any item in repeating group</param>
        /// <param name="repeatcounter">actual counter of repeating group</param> 
        public void GetLastRepeatingValuesRow(ref int versionindex, string pathname, int repeatcounter, ref string[] namearray, ref string[] valarray)
        {
            // Stops at the first version whose row yields names. A missing or childless row leaves
            // both arrays null, and versionindex then ends equal to the version count.
            versionindex = 0;
            while (versionindex < m_oVersionItemList.Count)
            {
                GetRepeatingValuesRow(versionindex, pathname, repeatcounter, ref namearray, ref valarray);
                if (namearray != null)
                {
                    break;
                }
                versionindex = versionindex + 1;
            }



        }




        /// <summary>
        /// Gives null for negative or too-large indexes rather than letting the dictionary throw.
        /// </summary>
        public GVersionItem GetVersion(int index)
        {
            GVersionItem Result = null;
            if (VersionItemList != null)
            {
                if (index >= 0 && index < VersionItemList.Count)
                {
                    Result = VersionItemList[index];
                }

            }
            return Result;




        }


        /// <summary>
        /// Metoda vrátí poslední výskyt hledané položky v dokumentu, zároveň obdrží položku,
        /// v níž byla hledaná položka nalezena
        /// </summary>
        /// <param name="name">String  cesta hledaného elementu, včetně elementu vyhledávaného </param>
        /// <param name="version">index verze, v níž byla hledaná položka nalezena</param>
        /// <param name="parentnode">uzel, v němž byla hledaná položka nalezena</param>
        /// <returns></returns>
        public XmlNode GetLastValueNode(string name, ref int version, ref XmlNode parentnode)
        {
            XmlNode tmpnode = null;

            // Version 0, the outermost signature, has priority, and the first version containing
            // the item ends the scan. With no match, version equals the version count, and
            // parentnode is null from the last search.
            version = 0;
            while (version < m_oVersionItemList.Count)
            {
                tmpnode = GetValueNodePrivate(version, name, ref parentnode);

                if (tmpnode != null)
                {
                    break;

                }
                version = version + 1;

            }
            return tmpnode;
        }
        /// <summary>
        /// Metoda vrátí poslední výskyt hledané položky v dokumentu, zároveň obdrží položku,
        /// v níž byla hledaná položka nalezena
        /// </summary>
        /// <param name="name">String  cesta hledaného elementu, včetně elementu vyhledávaného </param>
        /// <param name="version">index verze, v níž byla hledaná položka nalezena</param>
        /// <returns></returns>
        public XmlNode GetLastValueNode(string name, ref int version)
        {
            // The -1 is overwritten by the scan. The parent node is discarded.
            version = -1;
            XmlNode parentnode = null;

            return this.GetLastValueNode(name, ref version, ref parentnode);

        }

        /// <summary>
        /// Looks only in the initial data of one version. GetLastValue uses it when the found value
        /// is empty. Negative or unknown versions give null.
        /// </summary>
        public XmlNode GetDefaultValueNode(string Name, int version)
        {
            XmlNode Result = null;

            if (version >= 0)
            {
                GVersionItem ver = this.GetVersion(version);
                if (ver != null)
                {
                    if (ver.InitialDataNode != null)
                    {
                        Result = GXmlSupportMain.SelectSubnode(ver.InitialDataNode, "./" + Name, m_oS602XmlNamespaceManager);
                    }

                }

            }



            return Result;

        }


        public XmlNode GetValueNode(int versionindex, string name)
        {
            XmlNode parentnode = null;
            return GetValueNodePrivate(versionindex, name, ref parentnode);
        }

        private XmlNode CreateFilledDataNode(GVersionItem VersionItem)
        {
            // Adds an Object element under the version's signature element and a d:root inside it.
            // That d:root becomes where values written by SetValue are stored.
            return GXmlSupportMain.CreateSubnode(GXmlSupportMain.CreateSubnode(VersionItem.SignatureRoot, "Object", m_oDocument, m_oS602XmlNamespaceManager), "d:root", m_oDocument, m_oS602XmlNamespaceManager);


        }


        /// <summary>
        /// Create signature root node in signature
        /// </summary>
        /// <returns>new object node</returns>
        public XmlNode CreateNewSignatureSignatureNode()
        {


            return null;


        }




        /// <summary>
        /// Exact, case-sensitive match against the paths collected from the template. An empty list
        /// rejects every name.
        /// </summary>
        private bool ValidItemName(string sName)
        {
            bool Result = false;
            foreach (string name in ItemNames.Values)
            {
                if (name == sName)
                {
                    Result = true;
                    break;

                }
            }
            return Result;
        }


        /// <summary>
        /// Does nothing when the name is not a known item path or the version index is invalid. The
        /// filled data root is created on the first write to a version. A missing element path is
        /// handed to CreateSubnodePath, and the element's text is then replaced. Later reads of
        /// that item in this version see the new value first.
        /// </summary>
        public void SetValue(int versionindex, string sName, string sValue)
        {
            //najit verzi

            GVersionItem Version = GetVersion(versionindex);
            if (ValidItemName(sName))
            {
                if (Version != null)
                {
                    if (Version.FilledDataNode == null)
                    {
                        Version.FilledDataNode = this.CreateFilledDataNode(Version);


                    }
                    XmlNode tmpnode = GXmlSupportMain.SelectSubnode(Version.FilledDataNode, sName, m_oS602XmlNamespaceManager);
                    if (tmpnode == null)
                    {
                        tmpnode = CreateSubnodePath(Version.FilledDataNode, sName, m_oDocument, m_oS602XmlNamespaceManager);

                    }

                    tmpnode.InnerText = sValue;


                }
            }
        }


        public Dictionary<int, GVersionItem> VersionItemList
        {
            get
            {
                return this.m_oVersionItemList;
            }
        }
        public Dictionary<int, string> ItemNames
        {
            get
            {
                return m_oItemNames;
            }
        }

        public XmlNode FormParamsNode
        {
            get
            {
                return m_oFormParamsNode;
            }
        }
        public string FormID
        {
            get
            {
                return msFormID;
            }
        }
        public string FormDate
        {
            get
            {
                return msDate;
            }
        }
        public XmlDocument Document
        {
            get
            {
                return m_oDocument;
            }

        }

    }
}
