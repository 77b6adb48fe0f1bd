/*
 * Loads RSA keys from XML key files or byte arrays and uses them to encrypt an XML element or
 * decrypt a whole document. Both sides link the key through the key name "session", so the names
 * must match. A null key means no encryption: encryption is skipped, and decryption fails only if
 * encrypted data is present.
 */
using System;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.IO;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Summary description for RSA.
	/// </summary>
	public class RSA
	{
		#region Function CreateFromXmlFile
		public static RSACryptoServiceProvider CreateFromXmlFile(string filePath)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With a null resolver, external references in the key file are not fetched while it
			// loads.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load( filePath );
			CspParameters cspParams = new CspParameters();
			cspParams.Flags = CspProviderFlags.UseMachineKeyStore;

			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParams);
			rsa.FromXmlString(xmlDoc.OuterXml);
			return rsa;
		}
		#endregion

		#region Function CreateFromArray
		public static RSACryptoServiceProvider CreateFromArray(byte[] data)
		{
			if (data==null)
				return null;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			MemoryStream stream = new MemoryStream( data );
			xmlDoc.Load( stream );
			CspParameters cspParams = new CspParameters();
			cspParams.Flags = CspProviderFlags.UseMachineKeyStore;

			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParams);
			rsa.FromXmlString(xmlDoc.OuterXml);
			return rsa;
		}
		#endregion

		#region Function EncryptXmlElement
		public static void EncryptXmlElement(XmlElement elData,RSACryptoServiceProvider rsa)
		{
			if (rsa==null)
				return;
			EncryptedXml eXml=new EncryptedXml();
			eXml.AddKeyNameMapping("session",rsa);
			// The element is encrypted under the key named "session", and ReplaceElement with
			// false then swaps the whole element for the EncryptedData element.
			EncryptedData eData=eXml.Encrypt(elData,"session");
			EncryptedXml.ReplaceElement(elData,eData,false);
		}
		#endregion

		#region Function DecryptXmlDocument
		public static void DecryptXmlDocument(XmlDocument xmlDoc,RSACryptoServiceProvider rsa)
		{
			// This maps the AES-256 URL to RijndaelManaged before decryption, so content that
			// names that algorithm can be decrypted.
			CryptoConfig.AddAlgorithm(typeof(RijndaelManaged),EncryptedXml.XmlEncAES256Url);
			try
			{
				if (rsa!=null)
				{
					EncryptedXml eXml=new EncryptedXml(xmlDoc);
					eXml.AddKeyNameMapping("session",rsa);
					eXml.DecryptDocument();
				}
				else
				{
					// With no key, any EncryptedData element causes a throw, while an unencrypted
					// document passes through unchanged.
					if (xmlDoc.GetElementsByTagName("EncryptedData").Count!=0)
						throw new Exception("No decryption key is specified, but it seams, that data are encrypted.");
				}
			}
			catch (CryptographicException e)
			{
				throw new Exception("Attempt to decrypt data failed with the following error:\n"+e.Message);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		#endregion
	}
}
