using System.Security.Cryptography.X509Certificates;

namespace Telvovio.Security.Service
{
    /// <summary>
    /// The certificate of a signer, as the signature service gives it back.
    /// </summary>
    public class GCertificate
    {
        private X509Certificate2 m_oCertificate;

        public GCertificate(X509Certificate2 certificate)
        {
            m_oCertificate = certificate;
        }

        public X509Certificate2 Certificate
        {
            get { return m_oCertificate; }
        }
    }
}
