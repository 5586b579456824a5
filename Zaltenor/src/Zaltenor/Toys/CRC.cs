/*
 * Hashing helpers. A CRC instance computes the lowercase-hex MD5 of whatever byte array is
 * assigned to Source. Static methods hash strings, byte arrays and whole files with MD5 or
 * SHA-256. String inputs are encoded as UTF-8, and string results are Base64, except ArrayToString
 * and GetNowTimeHashString, which give lowercase hex. ByteStringConvertor holds the shared UTF-8
 * and Base64 conversions.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.IO;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Summary description for Hash.
	/// </summary>
	public class CRC
	{
		private string _hash;
		private byte[] _source;
		/// <summary>
		/// Each instance keeps its own MD5 object, which _Calculate uses.
		/// </summary>
		private System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

		public CRC()
		{
		}

		public byte[] Source
		{
			get { return _source; }
			// Assigning recomputes Hash at once; assigning null leaves the previous Hash
			// unchanged.
			set
			{
				_source = value;
				_Calculate();
			}
		}

		public string Hash
		{
			get { return _hash; }
		}

		public static CRC CreateFromFile(string path)
		{
			CRC hash = new CRC();

			using (FileStream fs = File.OpenRead(path))
			{
				// The whole file is read in one call into a buffer sized to its length, then
				// hashed through the Source setter.
				byte[] source = new byte[fs.Length];
				fs.Read(source, 0, (int)fs.Length);
				
				hash.Source = source;
			}

			return hash;
		}
		
		///<summary>
		/// Convert the byte array to a hexadecimal string representation
		///</summary>
		///<param name="array"></param>
		///<returns></returns>
		public static string ArrayToString(byte[] array)
		{
			string hashString = string.Empty;

			foreach (byte b in array)
			{
				// Two lowercase hex digits per byte: {0x0A, 0xFF} gives "0aff", and an empty array
				// gives an empty string.
				hashString += b.ToString("x2");
			}


			return hashString;
		}

		///<summary>
		/// Does the calculation on the byte array passed in
		///</summary>
		void _Calculate()
		{
			if( _source != null )
			{
				_hash = ArrayToString(md5.ComputeHash(_source));
			}
		}

        public static string GetSHA256Hash(string s)
        {
            byte[] m_pByteArray = CRC.ByteStringConvertor.ToByteArray(s);
            byte[] pResult = CRC.GetSHA256Hash(m_pByteArray);
            // SHA-256 yields 32 bytes, which Base64 turns into a 44-character string.
            return CRC.ByteStringConvertor.ToBase64(pResult);
        }

        public static string GetMD5Hash(string s)
        {
            byte[] m_pByteArray = CRC.ByteStringConvertor.ToByteArray(s);
            byte[] pResult = CRC.GetMD5Hash(m_pByteArray);
            // MD5 yields 16 bytes, which Base64 turns into a 24-character string.
            return CRC.ByteStringConvertor.ToBase64(pResult);
        }
		    
        public static byte[] GetSHA256Hash(byte[] ByteArray)
        {
            SHA256 sha = SHA256.Create();
            sha.ComputeHash(ByteArray);
            // Returns the digest the algorithm object keeps after ComputeHash, the same bytes
            // ComputeHash returns.
            return sha.Hash;
        }

        public static byte[] GetMD5Hash(byte[] ByteArray)
        {
            MD5 md5 = MD5.Create();
            md5.ComputeHash(ByteArray);
            return md5.Hash;
        }


		public static byte[] GetSHA256HashOfFile(string filePath)
		{
			byte[] source = null;
			using (FileStream fs = File.OpenRead(filePath))
			{
				source = new byte[fs.Length];
				fs.Read(source, 0, (int)fs.Length);
			}

			return GetSHA256Hash(source);
		}

		public static byte[] GetMD5HashOfFile(string filePath)
		{
			byte[] source = null;
			using (FileStream fs = File.OpenRead(filePath))
			{
				source = new byte[fs.Length];
				fs.Read(source, 0, (int)fs.Length);
			}

			return GetMD5Hash(source);
		}

		/// <summary>
		/// Gets the hash for the current time.  
		/// This is useful for checking links for registration that are time sensitive.
		/// </summary>
		/// <returns></returns>
		public static string GetNowTimeHashString()
		{
			// The time is formatted with the current culture, so the hash changes whenever the
			// formatted text does and differs between cultures.
			string nowString = string.Format("Date:{0}", System.DateTime.Now);
			byte[] ts = ByteStringConvertor.ToByteArray(nowString);
			byte[] hashBytes = CRC.GetMD5Hash(ts);
			StringBuilder builder = new StringBuilder();
			foreach (byte b in hashBytes)
			{
				builder.Append(b.ToString("x2"));
			}
			return builder.ToString();
		}

        public static class ByteStringConvertor
        {
            public static byte[] ToByteArray(string textdata)
            {
                System.Text.UTF8Encoding m_pUTF8Encoding = new System.Text.UTF8Encoding();
                return m_pUTF8Encoding.GetBytes(textdata);
            }

            public static string ToString(byte[] data)
            {
                return ToString(data, data.Length);
            }

            /// <summary>
            /// Decodes only the first dataLength bytes as UTF-8.
            /// </summary>
            public static string ToString(byte[] data, int dataLength)
            {
                System.Text.UTF8Encoding m_pUTF8Encoding = new System.Text.UTF8Encoding();
                return m_pUTF8Encoding.GetString(data, 0, dataLength);
            }

            public static string ToBase64(byte[] data)
            {
                return Convert.ToBase64String(data);
            }

            public static byte[] FromBase64(string base64string)
            {
                return Convert.FromBase64String(base64string);
            }

        }
	}
}
