/*
 * Encrypts and decrypts strings with DES using one key and IV held in static fields, so every
 * instance and both static methods share them. Encrypt turns text into Encoding.Default bytes,
 * runs them through a DES encryptor into a memory stream and returns Base64, and Decrypt undoes
 * each step in reverse. Setting Key or Iv on any instance changes the pair that all later calls
 * use. Data therefore decrypts only with the same pair and the same default code page.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RENVATEC.AuroraV5.Common
{
    public class DESHelper
    {

        /// <summary>
        /// 向量
        /// </summary>
        private static string _iv = "IV__HERE";
        /// <summary>
        ///密钥 
        /// </summary>
        private static string _key = "KEY_HERE";
        /// <summary>
        ///向量 
        /// </summary>
        public string Iv { get => _iv; set => _iv = value; }
        /// <summary>
        /// 密钥
        /// </summary>
        public string Key { get => _key; set => _key = value; }
        /// <summary>
        /// 加密字符串
        /// </summary>
        /// <param name="sourceString">明文</param>
        /// <returns>暗文</returns>
        public static string Encrypt(string sourceString)
        {
            // DES needs exactly 8 bytes for both key and IV, so each string must encode to 8 bytes
            // under Encoding.Default, or CreateEncryptor throws.
            byte[] btKey = Encoding.Default.GetBytes(_key);
            byte[] btIV = Encoding.Default.GetBytes(_iv);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            using (MemoryStream ms = new MemoryStream())
            {
                byte[] inData = Encoding.Default.GetBytes(sourceString);
                try
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(btKey, btIV), CryptoStreamMode.Write))
                    {
                        cs.Write(inData, 0, inData.Length);
                        // Writes the padded final block. With the provider's default PKCS7
                        // padding, 5 input bytes become 8 output bytes (12 Base64 characters) and
                        // 8 bytes become 16 (24 characters), so even empty text yields one block.
                        cs.FlushFinalBlock();
                    }
                    // ToArray still works even though disposing the CryptoStream closed ms.
                    return Convert.ToBase64String(ms.ToArray());
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 解密字符串
        /// </summary>
        /// <param name="encryptedString">暗文</param>
        /// <returns>明文</returns>
        public static string Decrypt(string encryptedString)
        {
            byte[] btKey = Encoding.Default.GetBytes(_key);
            byte[] btIV = Encoding.Default.GetBytes(_iv);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    // Text that is not valid Base64 throws FormatException here. A wrong key or IV
                    // usually makes padding removal in FlushFinalBlock throw a
                    // CryptographicException.
                    byte[] inData = Convert.FromBase64String(encryptedString);
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(btKey, btIV), CryptoStreamMode.Write))
                    {
                        cs.Write(inData, 0, inData.Length);
                        cs.FlushFinalBlock();
                    }
                    return Encoding.Default.GetString(ms.ToArray());
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
