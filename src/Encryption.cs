using System.IO;
using System.Security.Cryptography;
using System.Xml;

namespace AlvaVia
{
	/// <summary>
	/// Encrypts the entries of the local XML stores with the public key kept beside the program.
	/// </summary>
	public class Encryption
	{
		/// <summary>
		/// Name of the RSA key file in Constants.LocalStoreDirectory.
		/// </summary>
		public const string PublicKeyFileName = "PublicKey.xml";

		/// <summary>
		/// Replaces the element by its encrypted form. With no key file the element stays plain.
		/// </summary>
		public static void EncryptXmlElement(XmlElement elData)
		{
			string keyPath = Path.Combine(Constants.LocalStoreDirectory, PublicKeyFileName);
			RSACryptoServiceProvider rsa = null;
			if (File.Exists(keyPath))
				rsa = Functions.RSA.CreateFromXmlFile(keyPath);
			Functions.RSA.EncryptXmlElement(elData, rsa);
		}
	}
}
