/*
 * Small utilities: the application base directory as a path prefix, MD5 digests of a string in
 * three text forms, hex and serial-port helpers, and padding of decimal strings to six characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace sollazo.Helpers
{
    public class UtilHelper
    {
        public static string GetCurrentDirectory()
        {
            string fileUrl = AppDomain.CurrentDomain.BaseDirectory;
            // Normalises slashes and ensures exactly one trailing backslash, so callers can append
            // a file name directly, as with "config.dat".
            fileUrl = fileUrl.Replace("/", "\\").TrimEnd('\\') + "\\";

            return fileUrl;
        }


        public static string MD5Encrypt16(string password)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Takes bytes 4 to 11 of the 16-byte digest as hyphenated hex and strips the hyphens,
            // giving 16 uppercase hex characters. The input is encoded with Encoding.Default, not
            // the UTF-8 used by the two methods below.
            string t2 = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(password)), 4, 8);
            t2 = t2.Replace("-", "");
            return t2;
        }

        public static string MD5Encrypt32(string password)
        {
            string pwd = "";
            MD5 md5 = MD5.Create();//实例化一个md5对像
            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(password));
            for (int i = 0; i < s.Length; i++)
            {
                // 将得到的字符串使用十六进制类型格式，使用大写（X）则格式后的字符是大写字符，X2 保留前导零
                pwd = pwd + s[i].ToString("X2");
            }
            return pwd;
        }

        public static string MD5Encrypt64(string password)
        {
            MD5 md5 = MD5.Create();//实例化一个md5对像
            byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(password));
            // Base64 of the 16-byte digest is always 24 characters ending in "==".
            return Convert.ToBase64String(s);
        }

        public static byte HexStrToByte(string hex)
        {
            // Parses base-16 text, so "1F" gives 31; values above FF throw an overflow exception.
            return Convert.ToByte(hex, 16);
        }

        public static List<string> GetCommList()
        {
            var list = SerialPort.GetPortNames();

            return list.ToList();
        }


        public static string PackDecimalString(string dec)
        {
            var index = dec.IndexOf(".");
            if (index == -1)
                dec += ".";
            dec += "000000";
            // Worked examples: "3.14" becomes "3.14000000" and then "3.1400". "12345" becomes
            // "12345.000000" and is cut to "12345.", which the branch below turns into "012345".
            dec = dec.Substring(0, 6);
            if (dec.EndsWith("."))
                dec = "0" + dec.Substring(0, 5);
            return dec;
        }
    }
}
