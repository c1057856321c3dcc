/*
 * Wraps one .NET SymmetricAlgorithm, picked by enum or passed in. Key and IV are kept as Base64
 * strings and decoded into the algorithm on every Encrypt or Decrypt call, so they must first be
 * set through a constructor, the properties or GenerateKeyPair. Encrypt turns a string into UTF-8
 * bytes, encrypts them and returns Base64. Decrypt reverses this: Base64 bytes go through a
 * decrypting CryptoStream and are read back as text. A null or empty input, key or IV makes the
 * string methods return "" and the byte or stream methods return null.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography; 

namespace ZenveNo.Logic
{
	public class SymmCrypto
	{
		private SymmetricAlgorithm mobjCryptoService;

		public enum SymmProvEnum: Int32	
		{ 
			DES3, DES, RC2, Rijndael }

		/// <summary>
		/// Left empty until set, which makes Encrypt and Decrypt return "" or null.
		/// </summary>
		private string strKey = "";

		private string strIV = "";

		/// <summary>
		/// These three read only the first LegalKeySizes range, and their values are in bits.
		/// </summary>
		public Int32 MaxKey
		{
			get { return mobjCryptoService.LegalKeySizes[0].MaxSize; }
		}

		public Int32 MinKey
		{
			get { return mobjCryptoService.LegalKeySizes[0].MinSize; }
		}

		public Int32 KeySkipSize
		{
			get { return mobjCryptoService.LegalKeySizes[0].SkipSize; }
		}

		public string Key
		{
			get { return strKey; }
			set { strKey = value; }
		}

		public string IV
		{
			get { return strIV; }
			set { strIV = value; }
		}

		public SymmCrypto(SymmProvEnum NetSelected)
		{
			#region Instanciate Service Provider

			switch (NetSelected)
			{
				case SymmProvEnum.DES:
					mobjCryptoService = new DESCryptoServiceProvider();
					break;

				case SymmProvEnum.RC2:
					mobjCryptoService = new RC2CryptoServiceProvider();
					break;
				case SymmProvEnum.Rijndael:
					mobjCryptoService = new RijndaelManaged();
					break;
				case SymmProvEnum.DES3:
					mobjCryptoService = new TripleDESCryptoServiceProvider();
					break; 
			} 

			#endregion
		}

		public SymmCrypto(SymmProvEnum NetSelected, string KeyName, string IVName)
		{
			#region Instanciate Service Provder

			switch (NetSelected)
			{
				case SymmProvEnum.DES:
					mobjCryptoService = new DESCryptoServiceProvider();
					break;

				case SymmProvEnum.RC2:
					mobjCryptoService = new RC2CryptoServiceProvider();
					break;

				case SymmProvEnum.Rijndael:
					mobjCryptoService = new RijndaelManaged();
					break;

				case SymmProvEnum.DES3:
					mobjCryptoService = new TripleDESCryptoServiceProvider();
					break;
			}
			strKey = KeyName;
			strIV = IVName;

			#endregion
		}

		/// <summary>
		/// Key and IV stay empty strings until they are assigned.
		/// </summary>
		public SymmCrypto(SymmetricAlgorithm ServiceProvider)
		{
			#region Instanciate Service Provder

			mobjCryptoService = ServiceProvider;

			#endregion
		}

		/// <summary>
		/// Pads the key text with spaces up to a legal size in bits, then ASCII-encodes it. For
		/// Rijndael (min 128, skip 64), a 20-char key is 160 bits: the loop raises 128 to 192, and
		/// the key is padded to 24 chars. For DES (min 64, skip 0), a 9-char key is 72 bits, which
		/// is over the minimum with no skip step, so it throws.
		/// </summary>
		public byte[] GetLegalKey(string currentKey)
		{
			#region Adjust Length of Key

			string Key;

			int size = mobjCryptoService.LegalKeySizes.Length;
			if (size > 0 || (currentKey.Length*8) < mobjCryptoService.LegalKeySizes[0].MinSize) 
			{
				int minSize = mobjCryptoService.LegalKeySizes[0].MinSize;
				int skipSize = mobjCryptoService.LegalKeySizes[0].SkipSize;

				while ((currentKey.Length*8) > minSize) 
				{
					if (skipSize > 0)
					{
						minSize += skipSize;
					}
					else 
					{
						throw new InvalidDataException(
							"Key to large, maximum: " + mobjCryptoService.LegalKeySizes[0].MaxSize + 
							" bit.");
					}
				}
				Key = currentKey.PadRight(minSize/8, ' ');
			}
			else if (currentKey.Length == 0)
			{
				throw new InvalidDataException("Key too small, should be minimum : "
					+ mobjCryptoService.LegalKeySizes[0].MinSize + " bit.");
			} 
			else 
			{
				Key = currentKey;
			}
			#endregion
			return Encoding.ASCII.GetBytes(Key);
		}

		public string Encrypt(string source)
		{
			#region Encrypt String

			if (source == null || strKey == null || strIV == null)
				return "";
			if (source.Length == 0 || strKey.Length == 0 || strIV.Length == 0)
				return "";

			byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(source);

			// The result is Base64, so Decrypt(string) can reverse it.
			byte[] bytOut = Encrypt(bytIn);
			return Convert.ToBase64String(bytOut, 0, bytOut.Length);

			#endregion
		}

		public byte[] Encrypt(byte[] byteIn)
		{
			#region Encrypt Byte

			MemoryStream ms = new MemoryStream(byteIn);

			if (ms == null || strKey == null || strIV == null)
				return null;
			if (ms.Length == 0 || strKey.Length == 0 || strIV.Length == 0)
				return null;
			MemoryStream os = new MemoryStream();

			// FromBase64String throws FormatException on text that is not Base64, and the Key
			// setter rejects a byte length the algorithm does not allow.
			mobjCryptoService.Key = Convert.FromBase64String(strKey);
			mobjCryptoService.IV = Convert.FromBase64String(strIV);

			ICryptoTransform desencrypt = mobjCryptoService.CreateEncryptor();
			CryptoStream cs = new CryptoStream(os, desencrypt, CryptoStreamMode.Write);

			int data;

			while( ( data = ms.ReadByte() ) != -1 ) {
				cs.WriteByte( (byte)data );
			}
			// Writes the padded final block; without it the last block would be missing from os.
			cs.FlushFinalBlock();

			// GetBuffer returns the whole internal buffer, which can be longer than the written
			// data, so only os.Length bytes are copied out.
			byte[] tmp = os.GetBuffer();

			int i = (int)os.Length;

			byte[] outBuf = new byte [i];

			System.Buffer.BlockCopy(tmp, 0, outBuf,0, i);

			return outBuf;

			#endregion
		}

		public string Decrypt(string source) {
			#region Decrypt String

			if (source == null || strKey == null || strIV == null)
				return "";
			if (source.Length == 0 || strKey.Length == 0 || strIV.Length == 0)
				return "";

			byte[] bt = Convert.FromBase64String(source);

			MemoryStream ms = new MemoryStream(bt, 0, bt.Length);

			// The default StreamReader encoding is UTF-8, which matches the encoding
			// Encrypt(string) used.
			StreamReader sr = Decrypt(ms);
			return sr.ReadToEnd();

			#endregion
		}

		public StreamReader Decrypt(Stream file)
		{
			#region Decrypt File

			if (file == null || strKey == null || strIV == null)
				return null;
			// Reading file.Length requires a seekable stream.
			if (file.Length == 0 || strKey.Length == 0 || strIV.Length == 0)
				return null;

			mobjCryptoService.Key = Convert.FromBase64String(strKey);
			mobjCryptoService.IV = Convert.FromBase64String(strIV);

			ICryptoTransform desencrypt = mobjCryptoService.CreateDecryptor();
			// Decryption happens lazily as the returned reader is read, and the caller owns the
			// reader and the stream.
			CryptoStream cs = new CryptoStream(file, desencrypt, CryptoStreamMode.Read);

			return new StreamReader(cs);

			#endregion
		}

		/// <summary>
		/// The key length follows the algorithm's current KeySize and the IV length follows its
		/// BlockSize. For TripleDES, 192 bits gives a 24-byte key and 64 bits gives an 8-byte IV,
		/// and both are stored as Base64.
		/// </summary>
		public void GenerateKeyPair()
		{
			#region Generate Key and IV

			RNGCryptoServiceProvider rngdata = new RNGCryptoServiceProvider();

			byte[] bKey = new byte[mobjCryptoService.KeySize/8];

			rngdata.GetBytes(bKey);
			strKey = Convert.ToBase64String(bKey);

			rngdata = new RNGCryptoServiceProvider();

			byte[] bIV = new byte[mobjCryptoService.BlockSize/8];

			rngdata.GetBytes(bIV);
			strIV = Convert.ToBase64String(bIV);
			#endregion
		}
	}
}
