// 替身：厂商的 GraspFx 库中产品调用的加密部分——RSA 解密（私钥为 Base64 的 PKCS#8 或 PKCS#1，以 BouncyCastle 读出，PKCS#1 v1.5 填充）、
// AES 解密（密钥为文本的 UTF-8 字节，ECB、PKCS7 填充，密文为 Base64）与参数签名（按参数名排序的 名=值 以 & 相连，接上密钥，取 MD5 的大写十六进制）。
// 都用 .NET 与 BouncyCastle 的真实算法；密钥由调用方给出，这里不造密钥。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace GraspFx.Common.Encrypt.RSA
{
    /// <summary>RSA 的签名算法：RSA 为 SHA1，RSA2 为 SHA256</summary>
    public enum RSAType
    {
        RSA,
        RSA2
    }

    public class RSAHelper
    {
        private readonly RSAType type;
        private readonly Encoding encoding;
        private readonly AsymmetricKeyParameter privateKey;

        /// <param name="privateKey">Base64 的 PKCS#8 或 PKCS#1 私钥</param>
        /// <param name="publicKey">Base64 的公钥（解密不用）</param>
        public RSAHelper(RSAType type, Encoding encoding, string privateKey, string publicKey)
        {
            this.type = type;
            this.encoding = encoding;
            byte[] key = Convert.FromBase64String(privateKey);
            try
            {
                this.privateKey = PrivateKeyFactory.CreateKey(key);
            }
            catch (Exception)
            {
                RsaPrivateKeyStructure rsa = RsaPrivateKeyStructure.GetInstance(key);
                this.privateKey = new RsaPrivateCrtKeyParameters(rsa.Modulus, rsa.PublicExponent, rsa.PrivateExponent, rsa.Prime1, rsa.Prime2, rsa.Exponent1, rsa.Exponent2, rsa.Coefficient);
            }
        }

        /// <summary>以私钥解密 Base64 的密文</summary>
        public string Decrypt(string cipherText)
        {
            IAsymmetricBlockCipher cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(false, privateKey);
            byte[] data = Convert.FromBase64String(cipherText);
            return encoding.GetString(cipher.ProcessBlock(data, 0, data.Length));
        }
    }
}

namespace GraspFx.Common.Encrypt.AES
{
    public static class AESUtils
    {
        /// <summary>以密钥解密 Base64 的密文</summary>
        public static string Descrypt(string cipherText, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                byte[] data = Convert.FromBase64String(cipherText);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}

namespace GraspFx.Common.Encrypt.Sign
{
    public static class SignUtils
    {
        /// <summary>参数的签名：按名排序的 名=值 以 &amp; 相连，接上密钥，取 MD5 的大写十六进制</summary>
        public static string GenerateSign(IDictionary<string, string> parameters, string secret)
        {
            string text = string.Join("&", parameters.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value)) + secret;
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
        }
    }
}
