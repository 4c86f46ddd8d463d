/*
 * Tests signature checks on forms through G602XmlForms.VerifySign and G602Signatures.VerifyItem,
 * and signing through G602Signatures.SignDocument. The signed sample forms carry the signer's
 * certificate in KeyInfo. Checks fail until Trusted places that certificate among the current
 * user's trusted roots, and then pass until the signed data changes. Other tests cover an
 * enveloped signature with an empty reference URI, a missing version or signature, and a signature
 * made with a key in a named RSA key container.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Telvovio.Security.Service;
using Telvovio.Support.DocumentEngine;
using Xunit;

public class SignatureTests
{
    /// <summary>
    /// Reads the form from the string with an empty source name, so a changed copy can be loaded
    /// without writing a file.
    /// </summary>
    private static G602XmlForms Load(string xml)
    {
        return new G602XmlForms(new MemoryStream(Encoding.UTF8.GetBytes(xml)), "");
    }

    // Adds the signer's certificate to the user's trusted roots while the action runs.
    private static void Trusted(string file, Action action)
    {
        XmlDocument oDocument = new XmlDocument();
        oDocument.Load(file);
        // The first ds:X509Certificate element holds the signer certificate as base64, which is
        // decoded into the certificate to trust.
        X509Certificate2 oSigner = new X509Certificate2(Convert.FromBase64String(oDocument.GetElementsByTagName("X509Certificate", SignedXml.XmlDsigNamespaceUrl)[0].InnerText));
        X509Store oStore = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        oStore.Open(OpenFlags.ReadWrite);
        oStore.Add(oSigner);
        // The finally block removes the certificate even when an assertion throws, so the store
        // does not keep it.
        try { action(); }
        finally { oStore.Remove(oSigner); oStore.Close(); }
    }

    [Fact]
    public void VerifiesSignedFormAndRefusesChangedData()
    {
        string sXml = File.ReadAllText("data/signed.fo");
        G602XmlForms oForm = Load(sXml);
        GCertificate oCertificate;
        GCertificate[] arCertificates;
        GSecServiceCommon.XmlSignMethodEnum eMethod;
        // a certificate that chains to no trusted root is refused by every check
        Assert.False(oForm.VerifySign(0, out oCertificate, out eMethod));
        Assert.False(G602Signatures.VerifyItem(oForm.VersionItemList[0]));
        Assert.False(oForm.VerifySign(0));

        Trusted("data/signed.fo", () =>
        {
            // Both out overloads return the signer of the sample, Test Signer, and report
            // RSA-SHA256.
            Assert.True(oForm.VerifySign(0, out oCertificate, out eMethod));
            Assert.Equal(GSecServiceCommon.XmlSignMethodEnum.SmRsaSha256, eMethod);
            Assert.Equal("Test Signer", oCertificate.Certificate.GetNameInfo(X509NameType.SimpleName, false));
            Assert.True(oForm.VerifySign(0, out arCertificates, out eMethod));
            Assert.Equal(oCertificate.Certificate.Thumbprint, arCertificates[0].Certificate.Thumbprint);
            Assert.True(G602Signatures.VerifyItem(oForm.VersionItemList[0]));
            Assert.True(oForm.VerifySign(0));

            // Changing the signed sum from 120 to 121 breaks the reference digest, so each check
            // fails even with the certificate trusted.
            G602XmlForms oChanged = Load(sXml.Replace("<d:sum>120</d:sum>", "<d:sum>121</d:sum>"));
            Assert.False(oChanged.VerifySign(0, out oCertificate, out eMethod));
            Assert.False(G602Signatures.VerifyItem(oChanged.VersionItemList[0]));
            Assert.False(oChanged.VerifySign(0));
        });
    }

    [Fact]
    public void VerifiesEnvelopedSignatureWithEmptyUri()
    {
        G602XmlForms oForm = new G602XmlForms("data/enveloped.fo");
        Trusted("data/enveloped.fo", () =>
        {
            Assert.True(oForm.VerifySign(0));
            Assert.True(G602Signatures.VerifyItem(oForm.VersionItemList[0]));
        });
    }

    [Fact]
    public void VerifySignFailsForMissingVersionOrSignature()
    {
        GCertificate oCertificate;
        GSecServiceCommon.XmlSignMethodEnum eMethod;
        G602XmlForms oSigned = new G602XmlForms("data/signed.fo");
        // signed.fo has only version 0, so version 1 and version -1 fail and the out certificate
        // stays null.
        Assert.False(oSigned.VerifySign(1, out oCertificate, out eMethod));
        Assert.False(oSigned.VerifySign(-1));
        Assert.Null(oCertificate);

        G602XmlForms oUnsigned = new G602XmlForms("data/form1.fo");
        // With no signature, the method stays SmUnknown and no certificate is returned.
        Assert.False(oUnsigned.VerifySign(0, out oCertificate, out eMethod));
        Assert.Equal(GSecServiceCommon.XmlSignMethodEnum.SmUnknown, eMethod);
        Assert.Null(oCertificate);
        Assert.False(oUnsigned.VerifySign(0));
        Assert.False(G602Signatures.VerifyItem(oUnsigned.VersionItemList[0]));
    }

    [Fact]
    public void SignDocumentAddsEnvelopedSignatureWithContainerKey()
    {
        XmlDocument oDocument = new XmlDocument();
        oDocument.LoadXml("<doc><v>1</v></doc>");
        // SignDocument appends the Signature element as the last child of the root; the check
        // below opens the key container XML_DSIG_RSA_KEY to get the key.
        G602Signatures.SignDocument(ref oDocument);
        XmlElement oSignature = (XmlElement)oDocument.DocumentElement.LastChild;
        Assert.Equal("Signature", oSignature.LocalName);

        CspParameters oParams = new CspParameters();
        oParams.KeyContainerName = "XML_DSIG_RSA_KEY";
        SignedXml oSignedXml = new SignedXml(oDocument);
        oSignedXml.LoadXml(oSignature);
        Assert.True(oSignedXml.CheckSignature(new RSACryptoServiceProvider(oParams)));
        // The enveloped reference covers the whole document, so changing v from 1 to 2 makes the
        // same check fail.
        oDocument.DocumentElement.FirstChild.InnerText = "2";
        Assert.False(oSignedXml.CheckSignature(new RSACryptoServiceProvider(oParams)));
    }
}
