namespace Telvovio.Support.DocumentEngine
{
    public class GDocCommon
    {
        /// <summary>
        /// The document formats, as the readers' FileType reports them.
        /// </summary>
        public enum DocumentTypes
        {
            S602Xml,
            SeparatedText,
            XmlDocument,
            OpenOffice
        }
    }
}
