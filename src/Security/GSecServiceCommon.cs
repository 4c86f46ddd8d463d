namespace Telvovio.Security.Service
{
    public class GSecServiceCommon
    {
        /// <summary>
        /// The signature method read from an XML signature's SignedInfo.
        /// </summary>
        public enum XmlSignMethodEnum
        {
            SmUnknown,
            SmRsaSha1,
            SmRsaSha256
        }
    }
}
