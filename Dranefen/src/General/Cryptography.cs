/*
 * Produces MD5 hex digests, DES-encrypts streams and files, and Rijndael-encrypts text. The DES
 * methods read all input into memory and use the first 8 characters of a SecureString as both key
 * and IV, so data decrypts only with a string whose first 8 characters match. Rijndael runs with a
 * 256-bit block in CBC mode with zero padding. Its key and IV are read once from Strings.Key and
 * Strings.IV when the class is first used. Every key leaves its SecureString through
 * SecureStringToString.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Dranefen.General
{
    public static class Cryptography
    {
        [DllImport("KERNEL32.DLL", EntryPoint = "RtlZeroMemory")]
        public static extern bool ZeroMemory(IntPtr Destination, int Length);

        /// <summary>
        /// Set once at type initialization from Strings.Key and Strings.IV. With a 256-bit block,
        /// the IV must encode to 32 ASCII bytes, or creating a transform throws.
        /// </summary>
        static SecureString m_KeyString = StringToSecureString(Strings.Key);
        static SecureString m_IVString = StringToSecureString(Strings.IV);

        #region MD5 Hash Generation Functions
        /// <summary>
        /// Hashes ASCII bytes, so non-ASCII characters become '?' and different strings can give
        /// the same digest. The digest is lowercase hex, unlike the uppercase output of the other
        /// two hash methods.
        /// </summary>
        public static string GetMD5HashFromASCIIString(string pInput)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] bs = Encoding.ASCII.GetBytes(pInput);
            bs = x.ComputeHash(bs);
            string s = string.Empty;
            for (int i = 0; i < bs.Length; i++)
            {
                s += bs[i].ToString("x2");
            }
            return s;
        }

        public static string GetMD5HashFromString(string text)
        {
            Encoder enc = Encoding.Unicode.GetEncoder();
            // UTF-16LE uses two bytes per char, so "abc" hashes six bytes and gives a different
            // digest than GetMD5HashFromASCIIString.
            byte[] unicodeText = new byte[text.Length * 2];
            enc.GetBytes(text.ToCharArray(), 0, text.Length, unicodeText, 0, true);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(unicodeText);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
                sb.Append(result[i].ToString("X2"));
            return sb.ToString();
        }

        public static string GetMD5HashFromFile(string filename)
        {
            // FileShare.ReadWrite lets the file be hashed while other handles have it open for
            // writing.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            string hash = GetMD5HashFromStream(fs);
            fs.Close();
            return hash;
        }

        public static string GetMD5HashFromStream(Stream stream)
        {
            // Rewinds first, so the whole stream is hashed whatever its position. The stream must
            // support Seek and Length.
            stream.Seek(0, SeekOrigin.Begin);
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            MD5 hasher = new MD5CryptoServiceProvider();
            byte[] result = hasher.ComputeHash(buffer);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
                sb.Append(result[i].ToString("X2"));
            return sb.ToString();
        }
        #endregion

        #region String enncryption/decyption functions
        static string GetKey()
        {
            DESCryptoServiceProvider key = (DESCryptoServiceProvider)DES.Create();
            return Encoding.ASCII.GetString(key.Key);
        }

        public static void EncryptStream(string inputFilename, string outputFilename, SecureString key)
        {
            FileStream fSource = null;
            try
            {
                fSource = File.OpenRead(inputFilename);
                EncryptStream(fSource, outputFilename, key);
            }
            finally
            {
                if (fSource != null)
                    fSource.Close();
            }
        }

        ///// <summary>
        ///// Encrypts the specified input stream.
        ///// </summary>
        ///// <param name="inputStream">The input stream to be encrypted</param>
        ///// <returns>An encrypted memory stream</returns>
        public static Stream EncryptStream(Stream inputStream, SecureString key)
        {
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            // Throws ArgumentOutOfRangeException for keys shorter than 8 characters and ignores
            // characters past the eighth, so "abcdefghXYZ" uses "abcdefgh" as both key and IV.
            string k = SecureStringToString(key).Substring(0, 8); // DES takes an 8-byte key and IV
            cryptoProvider.Key = Encoding.ASCII.GetBytes(k);
            cryptoProvider.IV = Encoding.ASCII.GetBytes(k);
            k = null;

            ICryptoTransform cryptoTransform = cryptoProvider.CreateEncryptor();
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
            // The input is sized by Length, so it must be seekable, and it is held whole in
            // memory.
            byte[] bytearrayinput = new byte[inputStream.Length];
            inputStream.Read(bytearrayinput, 0, bytearrayinput.Length);
            cryptoStream.Write(bytearrayinput, 0, bytearrayinput.Length);
            // Closing the CryptoStream writes the final padded block, so the ciphertext is
            // complete only after this call.
            cryptoStream.Close();
            inputStream.Close();
            return memoryStream;
        }

        ///// <summary>
        ///// Encrypts the specified input stream and saves it to a file.
        ///// </summary>
        ///// <param name="inputStream">The input stream to be encrypted</param>
        ///// <param name="outputFilename">The path of the file to save the encrypted stream to</param>
        public static void EncryptStream(Stream inputStream, string outputFilename, SecureString key)
        {
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
            string k = SecureStringToString(key).Substring(0, 8); // DES takes an 8-byte key and IV
            cryptoProvider.Key = Encoding.ASCII.GetBytes(k);
            cryptoProvider.IV = Encoding.ASCII.GetBytes(k);
            k = null;

            ICryptoTransform cryptoTransform = cryptoProvider.CreateEncryptor();
            FileStream fileStream = new FileStream(outputFilename, FileMode.Create, FileAccess.Write);
            CryptoStream cryptoStream = new CryptoStream(fileStream, cryptoTransform, CryptoStreamMode.Write);
            byte[] bytearrayinput = new byte[inputStream.Length];
            inputStream.Read(bytearrayinput, 0, bytearrayinput.Length);
            cryptoStream.Write(bytearrayinput, 0, bytearrayinput.Length);
            // Closing here flushes the padded final block to the file before the handles are
            // released.
            cryptoStream.Close();
            inputStream.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Decrypts the specified input filename.
        /// </summary>
        /// <param name="inputFilename">The file to decrypt</param>
        public static void DecryptFile(string inputFilename, string outputFilename, SecureString key)
        {
            // The data is fully decrypted into memory before the output file is created, so an
            // error thrown while decrypting leaves no output file.
            var stream = DecryptFile(inputFilename, key) as MemoryStream;
            using (FileStream fs = File.Create(outputFilename))
            {
                byte[] bytes = stream.ToArray();
                fs.Write(bytes, 0, bytes.Length);
            }
        }

        public static Stream DecryptFile(string inputFilename, SecureString key)
        {
            FileStream fSource = null;
            Stream stream = null;
            try
            {
                fSource = new FileStream(inputFilename, FileMode.Open, FileAccess.Read);
                stream = DecryptFile(fSource, key);
            }
            finally
            {
                // Closing the source here is fine because the returned MemoryStream already holds
                // all the plaintext.
                if (fSource != null)
                    fSource.Close();
            }
            return stream;
        }

        public static Stream DecryptFile(Stream inputStream, SecureString key)
        {
            DESCryptoServiceProvider cryptoProvider = null;
            CryptoStream cryptoStream = null;
            MemoryStream memoryStream = null;
            try
            {
                cryptoProvider = new DESCryptoServiceProvider();

                string k = SecureStringToString(key).Substring(0, 8); // DES takes an 8-byte key and IV
                cryptoProvider.Key = Encoding.ASCII.GetBytes(k);
                cryptoProvider.IV = Encoding.ASCII.GetBytes(k);
                k = null;
                ICryptoTransform decryptor = cryptoProvider.CreateDecryptor();

                // Rewinds the input, so it must be seekable and is decrypted from its first byte.
                inputStream.Position = 0;

                cryptoStream = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read);

                memoryStream = new MemoryStream();
                // The plaintext is decoded as text and re-encoded as UTF-8, so the output matches
                // the original bytes only for UTF-8 text without a byte order mark. The writer is
                // flushed but not disposed, because disposing it would close memoryStream.
                StreamWriter streamWriter = new StreamWriter(memoryStream);
                streamWriter.Write(new StreamReader(cryptoStream).ReadToEnd());
                streamWriter.Flush();
                memoryStream.Position = 0;
            }
            catch
            {
                // On failure the partial buffer is closed and the exception rethrown. Errors from
                // closing cryptoStream in the finally block are swallowed.
                if (memoryStream != null)
                    memoryStream.Close();
                memoryStream = null;
                throw;
            }
            finally
            {
                try
                {
                    if (cryptoStream != null)
                        cryptoStream.Close();
                }
                catch { }
                cryptoStream = null;
            }
            return memoryStream;
        }

        public static string SecureStringToString(SecureString secureString)
        {
            // Copies the secret into an unmanaged BSTR and reads it back as a UTF-16 string.
            IntPtr strptr = Marshal.SecureStringToBSTR(secureString);
            return Marshal.PtrToStringUni(strptr);
        }

        public static SecureString StringToSecureString(string str)
        {
            SecureString secstr = new SecureString();
            // Null or empty input gives an empty SecureString. MakeReadOnly then makes any later
            // append throw.
            if (!string.IsNullOrEmpty(str))
            {
                char ch;
                foreach (char c in str)
                {
                    ch = c;
                    secstr.AppendChar(c);
                }
            }
            secstr.MakeReadOnly();
            return secstr;
        }

        #region RJ-256
        public static string DecryptRJ256(string text)
        {
            string pString = text;
            RijndaelManaged rj = new RijndaelManaged();
            rj.Padding = PaddingMode.Zeros;
            rj.Mode = CipherMode.CBC;
            rj.KeySize = 256;
            rj.BlockSize = 256;

            byte[] key = Encoding.ASCII.GetBytes(SecureStringToString(m_KeyString));
            byte[] vector = Encoding.ASCII.GetBytes(SecureStringToString(m_IVString));

            ICryptoTransform decryptor = rj.CreateDecryptor(key, vector);

            // Input must be Base64. The output buffer equals the ciphertext length, which under
            // zero padding is at least the plaintext length.
            byte[] encrypted = Convert.FromBase64String(pString);
            byte[] decrypted = new byte[encrypted.Length];

            var msDecrypt = new MemoryStream(encrypted);
            var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

            csDecrypt.Read(decrypted, 0, decrypted.Length);

            // Zero padding fills the last 32-byte block with NULs, so "hi" decrypts to "hi" plus
            // 30 NULs before trimming. Plaintext that itself ends in NULs loses them too.
            return Encoding.ASCII.GetString(decrypted).TrimEnd('\0');
        }

        public static string EncryptRJ256(string text)
        {
            string pString = text;

            RijndaelManaged rj = new RijndaelManaged();
            rj.Padding = PaddingMode.Zeros;
            rj.Mode = CipherMode.CBC;
            rj.KeySize = 256;
            rj.BlockSize = 256;

            byte[] key = Encoding.ASCII.GetBytes(SecureStringToString(m_KeyString));
            byte[] vector = Encoding.ASCII.GetBytes(SecureStringToString(m_IVString));

            ICryptoTransform encryptor = rj.CreateEncryptor(key, vector);

            var msEncrypt = new MemoryStream();
            var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

            // ASCII encoding turns non-ASCII characters into '?', and DecryptRJ256 returns them
            // that way.
            byte[] toEncrypt = Encoding.ASCII.GetBytes(pString);

            csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
            // FlushFinalBlock emits the zero-padded last block, which for "hi" is the only block.
            // Without it, nothing for that block reaches msEncrypt before ToArray. "hi" becomes 32
            // bytes, which is 44 Base64 characters.
            csEncrypt.FlushFinalBlock();

            byte[] encrypted = msEncrypt.ToArray();

            return Convert.ToBase64String(encrypted);
        }
        #endregion
        #endregion
    }
}
