using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Summary description for Passwords.
	/// </summary>
	public static class Passwords
	{
		/// <summary>
		/// A password is stored as "$pbkdf2$" followed by a random salt, "$" and the PBKDF2
		/// (HMAC-SHA256) hash of the password with that salt, both in base64. Values that the
		/// reversible DES encryption stored before still check against their password.
		/// </summary>
		private const string HashPrefix="$pbkdf2$";
		/// <summary>
		/// The iteration count is not stored in the value, so changing it makes every stored hash
		/// fail.
		/// </summary>
		private const int HashIterations=100000;

		public static string EncryptPassword(string password)
		{
			// The salt is 16 random bytes and the hash 32 bytes. In base64 the value is the
			// prefix, 24 characters, "$" and 44 characters.
			Rfc2898DeriveBytes kdf=new Rfc2898DeriveBytes(password,16,HashIterations,HashAlgorithmName.SHA256);
			return (HashPrefix+Convert.ToBase64String(kdf.Salt)+"$"+Convert.ToBase64String(kdf.GetBytes(32)));
		}

		public static bool IsPasswordValid(string password,string encPassword)
		{
			// A null encPassword throws here.
			if (encPassword.StartsWith(HashPrefix))
			{
				// Splitting on '$' gives "", "pbkdf2", salt and hash. Base64 never contains '$',
				// so the salt is at index 2 and the hash at index 3.
				string[] parts=encPassword.Split('$');
				Rfc2898DeriveBytes kdf=new Rfc2898DeriveBytes(password,Convert.FromBase64String(parts[2]),HashIterations,HashAlgorithmName.SHA256);
				return (ByteArrays.IsIdenticalByteArray(kdf.GetBytes(32),Convert.FromBase64String(parts[3])));
			}
			// A value without the prefix is treated as the older DES form, with the password
			// itself as the key.
			string str=Decrypt(encPassword,password);
			if (str==password)
				return (true);
			else
				return (false);
		}

		private static string Encrypt(string strText,string strEncrKey)
		{
			if (strEncrKey.Length<8)
			{
				//add some 
				strEncrKey=strEncrKey+(new string(' ',8-strEncrKey.Length));
			}
			byte[] byKey = new byte[0];
			byte[] IV = new byte[]{0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef};
			try
			{
				byKey = ByteArrays.CopyArray(System.Text.Encoding.UTF8.GetBytes(strEncrKey.Substring(0,8)),0,8);
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				byte[] inputByteArray = Encoding.UTF8.GetBytes(strText);
				MemoryStream ms = new MemoryStream();
				CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(byKey, IV), CryptoStreamMode.Write);
				cs.Write(inputByteArray, 0, inputByteArray.Length);
				cs.FlushFinalBlock();
				return Convert.ToBase64String(ms.ToArray());
			}
			catch(Exception e)
			{
				return(e.Message);
			}
		}

		private static string Decrypt(string strText,string sDecrKey)
		{			
			// DES needs an 8-byte key. Short passwords are padded with spaces, and only the first
			// 8 characters form the key.
			if (sDecrKey.Length<8)
			{
				//add some 
				sDecrKey=sDecrKey+(new string(' ',8-sDecrKey.Length));
			}

			byte[] byKey = new byte[0];
			byte[] IV = new byte[]{0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef};
			byte[] inputByteArray = new Byte[strText.Length + 1];


			try
			{
				byKey = ByteArrays.CopyArray(System.Text.Encoding.UTF8.GetBytes(sDecrKey.Substring(0,8)),0,8);
				DESCryptoServiceProvider des = new DESCryptoServiceProvider();
				inputByteArray = Convert.FromBase64String(strText);
				MemoryStream ms = new MemoryStream();
				CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(byKey, IV), CryptoStreamMode.Write);
				cs.Write(inputByteArray, 0, inputByteArray.Length);
				cs.FlushFinalBlock();
				return Encoding.UTF8.GetString(ms.ToArray());
			}
			catch
			{
				// A value that does not decrypt matches no password.
				return(null);
			}
		}
	}
}
