/*
 * Checks an XML signature element with SignedXml, reports which RSA signature method it declares,
 * and returns every X509 certificate carried in its KeyInfo. The array overload does the work, and
 * the single-certificate overload calls it and keeps only the first certificate. Each certificate
 * is wrapped in a GCertificate and collected whether or not it verifies. The result is true once
 * any certificate passes CheckSignature with verifySignatureOnly false, which checks the
 * certificate as well as the signature value.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Telvovio.Security.Service
{
    /// <summary>
    /// Verifies an XML signature against the X509 certificates in its KeyInfo. A certificate
    /// counts only when its chain builds to a trusted root, as SignedXml checks it.
    /// </summary>
    public class GXmlSignature
    {
        private const string C_RSA_SHA256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

        public bool Verify(XmlDocument document, XmlNode signature, out GCertificate Certificate, out GSecServiceCommon.XmlSignMethodEnum SignatureMethod)
        {
            GCertificate[] arCertificates;
            bool bResult = Verify(document, signature, out arCertificates, out SignatureMethod);
            // The first certificate in KeyInfo order, or null when the signature carried none or
            // was rejected before KeyInfo was read.
            Certificate = arCertificates.Length > 0 ? arCertificates[0] : null;
            return bResult;
        }

        public bool Verify(XmlDocument document, XmlNode signature, out GCertificate[] Certificates, out GSecServiceCommon.XmlSignMethodEnum SignatureMethod)
        {
            bool bResult = false;
            List<GCertificate> oCertificates = new List<GCertificate>();
            // Set before the early return, so callers get an empty array rather than null.
            Certificates = oCertificates.ToArray();
            SignatureMethod = GSecServiceCommon.XmlSignMethodEnum.SmUnknown;
            XmlElement oSignature = signature as XmlElement;
            // Only an element with a ds:SignedInfo child is handed to LoadXml; anything else
            // returns false with SmUnknown.
            if (oSignature == null || oSignature["SignedInfo", SignedXml.XmlDsigNamespaceUrl] == null)
            {
                return false;
            }
            SignedXml oSignedXml = new SignedXml(document);
            oSignedXml.LoadXml(oSignature);
            // Any other algorithm URI leaves SmUnknown, yet the certificates are still checked.
            if (oSignedXml.SignatureMethod == SignedXml.XmlDsigRSASHA1Url)
            {
                SignatureMethod = GSecServiceCommon.XmlSignMethodEnum.SmRsaSha1;
            }
            else if (oSignedXml.SignatureMethod == C_RSA_SHA256)
            {
                SignatureMethod = GSecServiceCommon.XmlSignMethodEnum.SmRsaSha256;
            }
            foreach (KeyInfoClause oClause in oSignedXml.KeyInfo)
            {
                KeyInfoX509Data oX509Data = oClause as KeyInfoX509Data;
                if (oX509Data == null || oX509Data.Certificates == null)
                {
                    continue;
                }
                foreach (X509Certificate oCertificate in oX509Data.Certificates)
                {
                    X509Certificate2 oCertificate2 = new X509Certificate2(oCertificate);
                    oCertificates.Add(new GCertificate(oCertificate2));
                    // Because of ||, CheckSignature is no longer called once one certificate has
                    // passed, while the remaining certificates are still added to the list.
                    bResult = bResult || oSignedXml.CheckSignature(oCertificate2, false);
                }
            }
            Certificates = oCertificates.ToArray();
            return bResult;
        }
    }
}
