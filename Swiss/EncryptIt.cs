#define DEBUG

using System;
using System.Diagnostics;
using System.Text;

namespace Swiss
{
    public class EncryptIt : IDisposable
    {
        #region Members

        // Objects
        private SaltAndKeys saltAndKeys = null;

        #endregion

        #region CTors

        public EncryptIt(SaltAndKeys SaltnKeys)
        {
            saltAndKeys = new SaltAndKeys(SaltnKeys.CryptKey, SaltnKeys.C1, SaltnKeys.C2);
        }

        public EncryptIt(int CryptKey, int C1, int C2)
        {
            saltAndKeys = new SaltAndKeys(CryptKey, C1, C2);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Decrypt a string
        /// </summary>
        /// <param name="value">The string containing encrypted data
        /// where each 2 chars form the hexadecimal value of each UTF-8 byte</param>
        /// <returns>The decrypted string</returns>
        public string Decrypt(string value)
        {
            return Decrypt(value, saltAndKeys.CryptKey);
        }

        /// <summary>
        /// Decrypt a string with a specific key.
        /// </summary>
        /// <param name="value">The string to decrypt</param>
        /// <param name="key">The encryption key that was used to encrypt the string</param>
        /// <returns>The decryped string</returns>
        public string Decrypt(string value, int key)
        {
            CheckSaltAndKeys();

            // make the byte array representing the data
            byte[] dataByteArray = new byte[value.Length / 2];
            for (int i = 0; i < value.Length / 2; i++)
                dataByteArray[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);

            byte[] result = new byte[dataByteArray.Length];
            int n = 0;
            long salt = key;
            foreach (byte b in dataByteArray)
            {
                result[n++] = (byte)DecryptChar(b, ref salt);
            }
            return Encoding.UTF8.GetString(result);

        }

        /// <summary>
        /// Decrypt a string into an array of bytes
        /// </summary>
        /// <param name="value">The string to decrypt</param>
        /// <param name="result">The resulting array of decrypted bytes</param>
        public void Decrypt(string value, ref byte[] result)
        {
            Decrypt(value, saltAndKeys.CryptKey, ref result);
        }

        /// <summary>
        /// Decrypt a string into an array of bytes
        /// </summary>
        /// <param name="value">The string to decrypt</param>
        /// <param name="key">The key used to decrypt this string</param>
        /// <param name="result">The resulting array of decrypted bytes</param>
        public void Decrypt(string value, int key, ref byte[] result)
        {
            CheckSaltAndKeys();

            // make the byte array representing the data
            byte[] dataByteArray = new byte[value.Length / 2];
            for (int i = 0; i < value.Length / 2; i++)
                dataByteArray[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);

            result = new byte[dataByteArray.Length];

            long salt = key;
            for (int i = 0; i < dataByteArray.Length; i++ )
            {
                result[i] = (byte)DecryptChar(dataByteArray[i], ref salt);
            }
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Encrypt the given string using CryptKey
        /// </summary>
        /// <param name="value">The string to encrypt</param>
        /// <returns>The encrypted string</returns>
        public string Encrypt(string value)
        {
            return Encrypt(value, saltAndKeys.CryptKey);
        }

        /// <summary>
        /// Encrypt the given string with a key
        /// </summary>
        /// <param name="value">The string to encrypt</param>
        /// <param name="key">The encryption key</param>
        /// <returns>The encrypted string</returns>
        public string Encrypt(string value, int key)
        {
            CheckSaltAndKeys();

            string result = "";

            long salt = key;
            foreach (byte ch in Encoding.UTF8.GetBytes(value))
            {
                result += EncryptChar(ch, ref salt);
            }

            return result;
        }

        // Takes in a byte array and encrypts the it to a string
        public string Encrypt(byte[] value)
        {
            return Encrypt(value, saltAndKeys.CryptKey);
        }

        /// <summary>
        /// Encrypt the given byte array using the given encryption key
        /// </summary>
        /// <param name="value">The byte array to encrypt</param>
        /// <param name="key">The encryption key</param>
        /// <returns>The encrypted byte string</returns>
        public string Encrypt(byte[] value, int key)
        {
            CheckSaltAndKeys();

            string result = "";
            long salt = key;
            foreach (byte b in value)
            {
                result += EncryptChar(b, ref salt);
            }

            return result;
        }

        internal void CheckSaltAndKeys()
        {
            Debug.Assert(saltAndKeys.CryptKey != 0, "CryptKey cannot be zero, please change this default value!");
            Debug.Assert(saltAndKeys.C1 != 0, "C1 cannot be zero, please change this default value!");
            Debug.Assert(saltAndKeys.C2 != 0, "C2 cannot be zero, please change this default value!");
        }

        /// <summary>
        /// Decrypt one byte into a character.
        /// </summary>
        /// <param name="ch">The encrypted byte value</param>
        /// <param name="salt">The running salt, updated for the next byte</param>
        /// <remarks> Description:
        /// We use a dynamic key scheme that encrypt each byte in the string.
        /// This is done by xor the value with the last salt value
        /// that was calculated, then recalculate a new salt
        /// value that will be needed by the next decryption step.
        /// </remarks>
        /// <returns>The decrypted character</returns>
        private char DecryptChar(byte ch, ref long salt)
        {
            char temp = (char)(ch ^ (salt >> 8));
            salt = ((ch + salt) * saltAndKeys.C1 + saltAndKeys.C2) % 65536;
            return temp;
        }

        /// <summary>
        /// Encrypt a char value
        /// </summary>
        /// <param name="ch">The byte representing the character to encrypt</param>
        /// <param name="salt">The running salt, updated for the next byte</param>
        /// <remarks> Description:
        /// We use a dynamic key scheme that encrypt each byte in the string.
        /// This is done by xor the value with the last salt value
        /// that was calculated, then recalculate a new salt
        /// value that will be needed by the next encryption step.
        /// </remarks>
        /// <returns>The encrypted byte in hexadecimal format</returns>
        private string EncryptChar(byte ch, ref long salt)
        {
            byte encryptedByte = (byte)(ch ^ (salt >> 8));
            salt = ((encryptedByte + salt) * saltAndKeys.C1 + saltAndKeys.C2) % 65536;
            return encryptedByte.ToString("X2");
        }

        #endregion
    }
}
