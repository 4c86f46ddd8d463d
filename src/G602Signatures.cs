/*
 * Signs a whole XML document with an enveloped RSA XML-DSig signature appended to its root
 * element. It also checks one parsed signature element of a GVersionItem by loading it into
 * SignedXml and handing it to G602XmlForms.CheckSignatureWithCertificate.
 */
using System;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;


namespace Telvovio.Support.DocumentEngine {
	public class G602Signatures {
		public static bool VerifyItem(GVersionItem item) {
			// An element without a SignedInfo child in the XML-DSig namespace is not loaded as a
			// signature at all, so it counts as unverified.
			if (item.SignatureRoot["SignedInfo", SignedXml.XmlDsigNamespaceUrl] == null) { return false; }
			SignedXml signedXml = new SignedXml(item.SignatureRoot.OwnerDocument);
			signedXml.LoadXml((XmlElement)item.SignatureRoot);
			return G602XmlForms.CheckSignatureWithCertificate(signedXml);
		}
		
		public static void SignDocument(ref XmlDocument xmlDoc) {
			RSACryptoServiceProvider Key;
			
			// Create a new CspParameters object to specify
        		// a key container.
			CspParameters cspParams = new CspParameters();
			// With a named container, RSACryptoServiceProvider reuses the key persisted under that
			// name, so every call signs with the same key.
			cspParams.KeyContainerName = "XML_DSIG_RSA_KEY";
			
			// Create a new RSA signing key and save it in the container. 
			Key = new RSACryptoServiceProvider(cspParams);
			
			// Create a SignedXml object.
			SignedXml signedXml = new SignedXml(xmlDoc);
			
			// Add the key to the SignedXml document. 
			signedXml.SigningKey = Key;
			
			// Create a reference to be signed.
			Reference reference = new Reference();
			// The empty URI references the whole document, and the enveloped transform leaves the
			// Signature element out of the digest, so appending it afterwards keeps the digest
			// valid.
			reference.Uri = "";
			
			// Add an enveloped transformation to the reference.
			XmlDsigEnvelopedSignatureTransform env =
			new XmlDsigEnvelopedSignatureTransform();
			reference.AddTransform(env);
			
			// Add the reference to the SignedXml object.
			signedXml.AddReference(reference);
			
			// Compute the signature.
			signedXml.ComputeSignature();
			
			// Get the XML representation of the signature and save
			// it to an XmlElement object.
			XmlElement xmlDigitalSignature = signedXml.GetXml();
		
			// Append the element to the XML document.
			xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));
			return;

		}

	}
}
