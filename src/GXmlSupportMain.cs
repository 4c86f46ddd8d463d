using System.Xml;

namespace Telvovio.Support.DocumentEngine
{
    /// <summary>
    /// Node helpers shared by the 602 form parsers and the XML reader.
    /// </summary>
    public class GXmlSupportMain
    {
        /// <summary>
        /// A path starting with '/' is taken below the node, not from the document root.
        /// </summary>
        public static XmlNode SelectSubnode(XmlNode node, string path, XmlNamespaceManager nsmanager)
        {
            if (node == null)
            {
                return null;
            }
            if (path.StartsWith("/"))
            {
                path = "." + path;
            }
            return node.SelectSingleNode(path, nsmanager);
        }

        public static string GetAttributeValue(XmlNode node, string name)
        {
            if (node == null || node.Attributes == null || node.Attributes[name] == null)
            {
                return string.Empty;
            }
            return node.Attributes[name].Value;
        }

        /// <summary>
        /// A prefixed name takes its namespace from the manager, a plain one the parent's.
        /// </summary>
        public static XmlNode CreateSubnode(XmlNode parent, string name, XmlDocument document, XmlNamespaceManager nsmanager)
        {
            int iColon = name.IndexOf(':');
            string sNamespace = parent.NamespaceURI;
            if (iColon > 0)
            {
                sNamespace = nsmanager.LookupNamespace(name.Substring(0, iColon));
            }
            return parent.AppendChild(document.CreateElement(name, sNamespace));
        }

        public static XmlNode CreateSubnodePath(XmlNode parent, string path, XmlDocument document, XmlNamespaceManager nsmanager)
        {
            XmlNode oNode = parent;
            foreach (string sPart in path.Split('/'))
            {
                XmlNode oChild = SelectSubnode(oNode, sPart, nsmanager);
                if (oChild == null)
                {
                    oChild = CreateSubnode(oNode, sPart, document, nsmanager);
                }
                oNode = oChild;
            }
            return oNode;
        }

        /// <summary>
        /// Walks child nodes by Name, prefixes as the document writes them; null when a step is
        /// missing or there is no root.
        /// </summary>
        public static XmlNode GetXmlNodeByPath(XmlNode root, string path, XmlNamespaceManager nsmanager, char separator)
        {
            XmlNode oNode = root;
            foreach (string sPart in path.Split(separator))
            {
                if (oNode == null)
                {
                    return null;
                }
                XmlNode oFound = null;
                foreach (XmlNode oChild in oNode.ChildNodes)
                {
                    if (oChild.Name == sPart)
                    {
                        oFound = oChild;
                        break;
                    }
                }
                oNode = oFound;
            }
            return oNode;
        }
    }
}
