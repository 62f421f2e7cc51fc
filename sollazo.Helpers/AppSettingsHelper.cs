/*
 * Reads and writes login and serial-port settings in the application's appSettings section.
 * UserName, Password and Com act as getters when called with no argument or an empty one, and as
 * setters otherwise. The setter path goes through UpdateAppSettings and returns an empty string.
 * The Get methods parse text into serial-port types. Every member except UpdateAppSettings catches
 * any exception and returns a fixed fallback instead.
 */
using sollazo.Models;
using System;
using System.Configuration;
using System.IO.Ports;
using System.Linq;

namespace sollazo.Helpers
{
    public class AppSettingsHelper
    {
        public static string UserName(string username="")
        {
            try
            {
                // A missing key makes the indexer return null rather than throw, so the fallback
                // below applies only when an exception occurs, such as a failed save in the setter
                // path.
                if (string.IsNullOrEmpty(username))
                    return ConfigurationManager.AppSettings["UserName"];
                else
                {
                    UpdateAppSettings("UserName", username);
                    return "";
                }
            }
            catch
            {
                return "admin";
            }
        }
        public static string Password(string pwd="")
        {
            try
            {
                if (string.IsNullOrEmpty(pwd))
                    return ConfigurationManager.AppSettings["Password"];
                else
                {
                    UpdateAppSettings("Password", pwd);
                    return "";
                }
            }
            catch
            {
                // Fixed fallback string, returned as is when reading or saving throws.
                return "+vBRrPR0SLbe+J5vojWbLA==";
            }
        }

        public static string Com(string com="")
        {
            try
            {
                if(string.IsNullOrEmpty(com))
                    return ConfigurationManager.AppSettings["Com"];
                else
                {
                    UpdateAppSettings("Com", com);
                    return "";
                }
            }
            catch
            {
                return "Com1";
            }
        }

        //波特率
        public static int GetBaudRate()
        {
            try
            {
                string value = ConfigurationManager.AppSettings["BaudRate"];
                // A missing key or non-numeric text makes int.Parse throw, so both null and "abc"
                // end up returning 9600.
                return int.Parse(value);
            }
            catch
            {
                return 9600;
            }
        }
        //校验位
        public static Parity GetParity()
        {
            try
            {
                // Matching is case-insensitive through ToLower. A missing key makes ToLower throw
                // on null, which the catch also turns into Parity.None.
                string value = ConfigurationManager.AppSettings["Parity"].ToLower();
                switch (value)
                {
                    case "none": return Parity.None;
                    case "odd": return Parity.Odd;
                    case "even": return Parity.Even;
                    case "mark": return Parity.Mark;
                    case "space": return Parity.Space;
                    // This throw never leaves the method: the catch below turns an unrecognised
                    // name such as "odd1" into Parity.None.
                    default: throw new CustomException("校验位设置不正确");
                }
            }
            catch
            {
                return Parity.None;
            }
        }
        //数据位
        public static int GetDataBits()
        {
            try
            {
                string value = ConfigurationManager.AppSettings["DataBits"];
                return int.Parse(value);
            }
            catch
            {
                return 8;
            }
        }
        //停止位
        public static StopBits GetStopBits()
        {
            try
            {
                // Same pattern as GetParity: names are case-insensitive, and a missing or unknown
                // value falls back to StopBits.One.
                string value = ConfigurationManager.AppSettings["StopBits"].ToLower();
                switch (value)
                {
                    case "none": return StopBits.None;
                    case "one": return StopBits.One;
                    case "onepointfive": return StopBits.OnePointFive;
                    case "two": return StopBits.Two;
                    default: throw new CustomException("停止位设置不正确");
                }
            }
            catch
            {
                return StopBits.One;
            }
        }

        //更新 AppSetting
        public static void UpdateAppSettings(string key,string value)
        {
            // Opens the configuration file of the running executable itself, so the change
            // persists across restarts.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Adding the key first lets the indexer below assign to a key that did not exist yet.
            if (!config.AppSettings.Settings.AllKeys.Contains(key))
                config.AppSettings.Settings.Add(key, "");

            config.AppSettings.Settings[key].Value = value;
            config.Save();
            // Refreshing after Save drops the cached section, so the next
            // ConfigurationManager.AppSettings read in this process sees the new value.
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
