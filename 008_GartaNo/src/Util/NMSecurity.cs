/*
 * Derives a 16-character machine identifier from the C: volume serial number, and wraps RSA key
 * generation, encryption and decryption using XML key strings and Base64 ciphertext. The key pair
 * from MakeKeyPair feeds RSAEncrypt (public XML) and RSADecrypt (private XML). The RSA methods
 * catch their own exceptions and report failure as false or an empty string instead of throwing.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Security.Principal;

namespace GartaNo.Util
{
    public static class NMSecurity
    {
        /// <summary>
        /// If GetVolumeInformation fails, the result is an empty string, and a serial of zero gives
        /// a fixed constant. Otherwise the serial's uppercase hex digits, without leading zeros,
        /// are padded out to 16 characters.
        /// </summary>
        public static string MakePCID()
        {
            string strPCID = string.Empty;

            StringBuilder sb = new StringBuilder(261);
            StringBuilder sbFileSysName = new StringBuilder(261);
            uint ulVolumeSerialNumber, ulMaximumComponentLength;
            NMWin32FileLib.FileSystemFeature enumDesc;

            //c:\\(시스템 Root)는 고정으로 설정되어 있지만, 실제로는 항상 이곳에 설치되는 것은 아니다.
            if(NMWin32FileLib.GetVolumeInformation(@"c:\", sbFileSysName, sbFileSysName.Capacity, out ulVolumeSerialNumber, out ulMaximumComponentLength, out enumDesc, sb, sb.Capacity) )
            {
                if(ulVolumeSerialNumber == 0)
                {
                    strPCID = @"F1325CA97CD28120";
                    return strPCID;
                }

                string strTemp = string.Format("{0:X}", ulVolumeSerialNumber);

                int nLen = strTemp.Length;
                strPCID = strTemp; 

                // Each pass appends, from the growing string, the substring that starts at ii and
                // is ii+1 long; the result is then cut to 16. Example: serial 0x1A2B3C4D gives
                // "1A2B3C4D", then appends "1", "A2", "2B3", "B3C4" and more, and the first 16
                // characters are "1A2B3C4D1A22B3B3".
                for(int ii=0; ii < 16-nLen; ii++)
                {
                    strTemp += strTemp.Substring(ii, (ii+1));
                }
    
                strPCID = strTemp.Substring(0, 16);
            }
    
            return strPCID;
        }


        public static string Aes()
        {
            return string.Empty;
        }

        /// <summary>
        /// RSA 공개키 및 비밀키 생성
        /// </summary>
        public static bool MakeKeyPair(out string pubKey, out string priKey)
        {
            bool bRet = true;

            pubKey = string.Empty;
            priKey = string.Empty;
            try
            {
                // RSA.Create() supplies fresh key material. Exporting it with private parameters
                // and importing them into the CSP lets ToXmlString(true) emit the full private
                // key.
                RSACryptoServiceProvider rsaServiceProvider = new RSACryptoServiceProvider();

                RSAParameters privateRSAKeyInfo = RSA.Create().ExportParameters(true);

                rsaServiceProvider.ImportParameters( privateRSAKeyInfo );

                priKey = rsaServiceProvider.ToXmlString(true);


                // Copying only Modulus and Exponent and re-importing them leaves the provider
                // holding the public half, so ToXmlString(false) yields the matching public key.
                RSAParameters publicRSAKeyInfo = new RSAParameters();
                publicRSAKeyInfo.Modulus = privateRSAKeyInfo.Modulus;
                publicRSAKeyInfo.Exponent = privateRSAKeyInfo.Exponent;
                rsaServiceProvider.ImportParameters( publicRSAKeyInfo );

                pubKey = rsaServiceProvider.ToXmlString(false);

            }
            catch (Exception )
            {
                // Any exception returns false; priKey may already be filled if the error comes
                // after the private export.
                bRet = false;
            }

            return bRet; 
        }

        /// <summary>
        /// RSA 암호화 
        /// </summary>
        public static string RSAEncrypt(string getValue, string pubKey)
        {
            try
            {
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                // pubKey must be XML as produced by MakeKeyPair; a private-key XML also works
                // here, since it contains the public parameters.
                RSA.FromXmlString(pubKey);                                  // Public Key 설정

                byte[] plainBytes = Encoding.UTF8.GetBytes(getValue);

                UTF8Encoding textConverter = new UTF8Encoding();
                byte[] arrBytes = textConverter.GetBytes(getValue);         // 문자배열 바이트

                // Passing false selects PKCS#1 v1.5 padding, which RSADecrypt must match. The
                // UTF-8 input must fit in one RSA block; any error, including input that is too
                // long, yields the empty string below.
                return Convert.ToBase64String(RSA.Encrypt(arrBytes, false));
            }
            catch (Exception )
            {
                
            }

            return string.Empty;
        }


        public static string RSADecrypt(string getValue, string priKey)
        {
            try
            {
                RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
                RSA.FromXmlString(priKey);                                  // Private Key 설정

                // Expects Base64 text from RSAEncrypt; bad Base64, a wrong key or a padding
                // mismatch all end in the empty string below.
                byte[] cipherBytes = Convert.FromBase64String(getValue);

                byte[] orgBytes = RSA.Decrypt(cipherBytes, false);
                UTF8Encoding textConverter = new UTF8Encoding();
    
                return textConverter.GetString(orgBytes, 0, orgBytes.Length);
            }
            catch (Exception  )
            {
                
            }
    
            return string.Empty;
        }
    }
}
