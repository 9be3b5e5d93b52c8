using System;
using System.IO;
using System.Security.Cryptography;
using GartaNo.Util;

namespace GartaNo.Security
{
    public static class NMCrypto
    {
        /// <summary>
        /// SHA-256 of the file as lower-case hex; false, with hash unchanged, when it cannot be read.
        /// </summary>
        public static bool HashFromFile(string path, ref string hash)
        {
            try
            {
                using (var sha = SHA256.Create())
                using (var stream = File.OpenRead(path))
                {
                    hash = BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
                return true;
            }
            catch (Exception ex)
            {
                CyraVan.Exception(ex.ToString());
                return false;
            }
        }
    }
}
