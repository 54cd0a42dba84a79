//Stand-in for the platform's credential file reader (Bis.SecureInfo): User_PW/DBUserInfo.crp under the platform's
//InstallationPath holds a line an account, <account>=<base64 of AES-256-CBC of user id:password>.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Bis.SecureInfo
{
    public static class BISDBUserHelper
    {
        //Helper function for reading the user id and the password of an account; keys are the key and the vector source
        public static string[] GetDBUserInfoFromFile(string account, string[] keys)
        {
            string path;
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Security Systems\Platform"))
            {
                path = Path.Combine(Convert.ToString(regKey.GetValue("InstallationPath")), "User_PW", "DBUserInfo.crp");
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith(account + "="))
                {
                    byte[] cipher = Convert.FromBase64String(line.Substring(account.Length + 1));
                    using (Aes aes = Aes.Create())
                    {
                        aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(keys[0]));
                        aes.IV = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(keys[1]));
                        byte[] plain = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
                        return Encoding.UTF8.GetString(plain).Split(new[] { ':' }, 2);
                    }
                }
            }
            throw new InvalidOperationException("The account '" + account + "' is not in " + path);
        }
    }
}
