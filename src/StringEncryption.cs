/*
 * Encrypts a string with DES into Base64 and reverses that. One eight-character ASCII string
 * serves as both key and IV. Any exception is caught, and its message text is returned in place of
 * a result.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Welsavio
{
	public class StringEncryption
	{
		public string Encrypt(string str, string eightCharKey)
		{
			try
			{
				byte[] inputByteArray = Encoding.ASCII.GetBytes(str);
				MemoryStream memStream = new MemoryStream();
				DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
				CryptoStream crypStream = null;
				// Eight ASCII characters give the eight bytes DES needs; another length makes the
				// setter throw, and the catch returns that message.
				DES.Key = Encoding.ASCII.GetBytes(eightCharKey);
				DES.IV = Encoding.ASCII.GetBytes(eightCharKey);
				crypStream = new CryptoStream(memStream, DES.CreateEncryptor(), CryptoStreamMode.Write);
				// ASCII yields one byte per char, so str.Length equals the array length.
				crypStream.Write(inputByteArray, 0, str.Length);
				// Writes the padded last block; without it the final bytes would be missing from
				// memStream.
				crypStream.FlushFinalBlock();
				crypStream.Close();
				return Convert.ToBase64String(memStream.ToArray());
			}
			
			catch (Exception err)
			{
				return err.Message;
			} 
		}
		
		public string Decrypt(string encryptedStr, string eightCharKey)
		{
			try
			{
				byte[] inputByteArray = Convert.FromBase64String(encryptedStr);
				MemoryStream memStream = new MemoryStream(inputByteArray, 0, inputByteArray.Length);
				DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
				CryptoStream crypStream = null;
				DES.Key = Encoding.ASCII.GetBytes(eightCharKey);
				DES.IV = Encoding.ASCII.GetBytes(eightCharKey);
				crypStream = new CryptoStream(memStream, DES.CreateDecryptor(), CryptoStreamMode.Read);
				StreamReader reader = new StreamReader(crypStream);
				return reader.ReadToEnd();
			}
			
			catch (Exception err)
			{
				return err.Message;
			} 
		}
	} //end class
} //end namespace
