/*
 * Supplies settings for a member API and AES helpers for its payloads. Each setting property reads
 * appSettings and uses the built-in constant when the key is absent. AESEncrypt and AESDecrypt
 * form a pair: both cut the key to 16 characters and use AES-128 in ECB mode with PKCS7 padding.
 * The ciphertext travels as Base64 or as lowercase hex through ToHex and UnHex, so a decrypt call
 * needs the same key and the same isHex choice as the encrypt call.
 */
using System;
using System.Data;
using System.Text;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Configuration;

namespace GARNETO.Common
{
    public class WELNOVANMemberHelper
    {
        internal const string _ApiURL = "https://member-api.example/api/open/do";
        internal const string _AppId = "YOUR_APP_ID";
        internal const string _AppSecret = "YOUR_APP_SECRET";

        public static string ApiURL
        {
            get
            {
                // Only a missing key falls back to the constant; an empty value in the config is
                // returned as it is.
                if (ConfigurationManager.AppSettings["ApiURL"] == null)
                {
                    return _ApiURL;
                }
                return ConfigurationManager.AppSettings["ApiURL"];
            }
        }
        public static string AppId
        {
            get
            {
                if (ConfigurationManager.AppSettings["AppId"] == null)
                {
                    return _AppId;
                }
                return ConfigurationManager.AppSettings["AppId"];
            }
        }

        public static string AppSecret
        {
            get
            {
                if (ConfigurationManager.AppSettings["AppSecret"] == null)
                {
                    return _AppSecret;
                }
                return ConfigurationManager.AppSettings["AppSecret"];
            }
        }

        /// <summary>       
        /// Encrypt a string using AES.     
        ///          
        /// text:要加密的字符串       
        /// key:16位密匙     
        /// iv:网站的参数      
        /// isHex:加密后是用Base64，还是Hex      
        /// </summary>  
        public static string AESEncrypt(string text, string key, string iv = "", bool isHex = false)
        {
            // Keys longer than 16 characters are cut to 16. With 16 ASCII characters, the UTF-8
            // bytes give exactly the 128-bit key that KeySize expects.
            if (key.Length > 16)
            {
                key = key.Substring(0, 16);
            }
            var keyData = Encoding.UTF8.GetBytes(key);
            byte[] toEncrypt;
            //初始化加密的VI等参数
            var rm = new AesManaged
            {
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
                KeySize = 128,
                BlockSize = 128,
                Key = keyData
            };
            if (!string.IsNullOrWhiteSpace(iv))
            {
                var ivData = Encoding.UTF8.GetBytes(iv);
                rm.IV = ivData;
            }
            ICryptoTransform cTransform = rm.CreateEncryptor();

            //先把要加密的字符串转化为UTF8编码的字符数组
            toEncrypt = Encoding.UTF8.GetBytes(text);
            // TransformFinalBlock pads with PKCS7 to a multiple of 16 bytes, so 5 bytes of text
            // give 16 bytes of ciphertext and 16 bytes give 32.
            var resultArray = cTransform.TransformFinalBlock(toEncrypt, 0, toEncrypt.Length);

            // Hex output is twice the byte count, while Base64 uses four characters for every
            // three bytes.
            if (isHex)
            {
                return ToHex(resultArray);
            }
            else
            {
                return Convert.ToBase64String(resultArray);
            }
        }
        /// <summary>      
        /// Decrypts a string using AES.      
        ///      
        /// text:要解密的字符串       
        /// key:16位密匙     
        /// iv:网站的参数      
        /// isHex:密文是Base64，还是Hex
        /// </summary>  
        public static string AESDecrypt(string text, string key, string iv = "", bool isHex = false)
        {
            if (key.Length > 16)
            {
                key = key.Substring(0, 16);
            }
            var keyData = Encoding.UTF8.GetBytes(key);

            var rm = new AesManaged
            {
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
                KeySize = 128,
                BlockSize = 128,
                Key = keyData
            };
            if (!string.IsNullOrWhiteSpace(iv))
            {
                var ivData = Encoding.UTF8.GetBytes(iv);
                rm.IV = ivData;
            }

            byte[] toEncryptArray;
            if (isHex)
            {
                // The text must be in the same form that AESEncrypt produced with the same isHex
                // flag.
                toEncryptArray = UnHex(text);
            }
            else
            {
                toEncryptArray = Convert.FromBase64String(text);
            }

            ICryptoTransform cTransform = rm.CreateDecryptor();
            // Decryption strips the PKCS7 padding, and the remaining bytes are read back as UTF-8
            // text.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }

        private static string ToHex(byte[] bytes)
        {
            string hexString = string.Empty;
            if (bytes != null && bytes.Length > 0)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Each byte becomes two uppercase hex digits, lowered at the end, so {0x0A,
                    // 0xFF} gives "0aff". Null or empty input gives an empty string.
                    hexString += string.Format("{0:X2}", bytes[i]);
                }
            }
            return hexString.ToLower();
        }

        public static byte[] UnHex(string hex)
        {
            if (hex == null)
                throw new ArgumentNullException("hex");
            // Separators are stripped first, so "0a ff" and "0a,ff" both decode to the same bytes.
            hex = hex.Replace(",", "");
            hex = hex.Replace("\n", "");
            hex = hex.Replace("\\", "");
            hex = hex.Replace(" ", "");
            // After stripping, an odd count of digits cannot form whole bytes and is rejected.
            if (hex.Length % 2 != 0)
            {
                hex += "20";
                throw new ArgumentException("hex is not a valid number!", "hex");
            }

            byte[] b = new byte[hex.Length / 2];
            for (int i = 0; i < b.Length; i++)
            {
                try
                {
                    // Each pair of digits becomes one byte, read case-insensitively; a non-hex
                    // pair such as "zz" becomes an ArgumentException.
                    b[i] = byte.Parse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    throw new ArgumentException("hex is not a valid hex number!", "hex");
                }
            }
            return b;
        }
    }
}
