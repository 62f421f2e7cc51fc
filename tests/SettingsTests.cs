/*
 * Covers stored settings: the shipped App.config, read as XML for the login and the log4net
 * section; port and line settings through AppSettingsHelper; config.dat through
 * ConfigHelper<AppConfig> and binary serialization; and XML and JSON round trips of
 * DeviceStatusModel. Parity, stop bits, config.dat, the log file and the temporary file are reset
 * or deleted in finally blocks.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using sollazo.Helpers;
using sollazo.Models.Models;
using Xunit;

namespace sollazo.Tests
{
    /// <summary>
    /// ForeignConfig is a serializable type other than AppConfig; it is written to config.dat to
    /// show that loading it as AppConfig fails.
    /// </summary>
    [Serializable]
    public class ForeignConfig
    {
        public string Com { get; set; } = "COM9";
    }

    /// <summary>
    /// The shipped App.config, the port setting, config.dat, the error log and the XML and JSON files.
    /// </summary>
    [Collection("App settings")]
    public class SettingsTests
    {
        [Fact]
        public void ShippedAppConfigHoldsTheLogin()
        {
            // The file is read from the repository root, and Single requires exactly one
            // appSettings element.
            var settings = XDocument.Load(Repo.File("Main", "App.config")).Descendants("appSettings").Single()
                .Elements("add").ToDictionary(x => (string)x.Attribute("key"), x => (string)x.Attribute("value"));
            Assert.Equal("admin", settings["UserName"]);
            // The stored password is compared with MD5Encrypt64 recomputed from "admin", not with
            // a fixed string.
            Assert.Equal(UtilHelper.MD5Encrypt64("admin"), settings["Password"]);
            // The digest of "admin" holds bytes below 0x10, which keep their leading zero.
            Assert.Equal("21232F297A57A5A743894A0E4A801FC3", UtilHelper.MD5Encrypt32("admin"));
        }

        [Fact]
        public void ChosenPortIsStoredAndUnknownLineSettingsFallBack()
        {
            try
            {
                AppSettingsHelper.Com("COM7");
                // Called with an empty name, the helper returns the stored port, here COM7.
                Assert.Equal("COM7", AppSettingsHelper.Com(""));

                AppSettingsHelper.UpdateAppSettings("Parity", "Even");
                // "two" is accepted in lower case, as are "none" and "one" in the finally block.
                AppSettingsHelper.UpdateAppSettings("StopBits", "two");
                Assert.Equal(Parity.Even, AppSettingsHelper.GetParity());
                Assert.Equal(StopBits.Two, AppSettingsHelper.GetStopBits());

                // Values that cannot be parsed fall back to Parity.None and StopBits.One instead
                // of throwing.
                AppSettingsHelper.UpdateAppSettings("Parity", "sometimes");
                AppSettingsHelper.UpdateAppSettings("StopBits", "many");
                Assert.Equal(Parity.None, AppSettingsHelper.GetParity());
                Assert.Equal(StopBits.One, AppSettingsHelper.GetStopBits());
            }
            finally
            {
                // The defaults are written back so that later tests see none and one.
                AppSettingsHelper.UpdateAppSettings("Parity", "none");
                AppSettingsHelper.UpdateAppSettings("StopBits", "one");
            }
        }

        [Fact]
        public void ConfigDatKeepsSettingsAndRefusesForeignTypes()
        {
            var file = UtilHelper.GetCurrentDirectory() + "config.dat";
            try
            {
                var com = ConfigHelper<AppConfig>.Instance.Com;
                com.Trigger = 0x5A;
                com.DirectReadMax_Value = "12.5";
                com.DirectReadMax_Unit = 0xA2;
                // Save followed by Reload builds a new Instance, so NotSame shows the values were
                // read back from config.dat and not taken from the old object.
                ConfigHelper<AppConfig>.Save();
                ConfigHelper<AppConfig>.Reload();
                Assert.NotSame(com, ConfigHelper<AppConfig>.Instance.Com);
                Assert.Equal(0x5A, ConfigHelper<AppConfig>.Instance.Com.Trigger);
                Assert.Equal("12.5", ConfigHelper<AppConfig>.Instance.Com.DirectReadMax_Value);
                Assert.Equal(0xA2, ConfigHelper<AppConfig>.Instance.Com.DirectReadMax_Unit);

                // After config.dat is overwritten with another type, deserializing it as AppConfig
                // throws, and Reload still yields defaults: trigger 55 and an empty value.
                SerializerHelper.BinarySerialize(file, new ForeignConfig());
                Assert.Throws<SerializationException>(() => SerializerHelper.BinaryDeserialize<AppConfig>(file));
                ConfigHelper<AppConfig>.Reload();
                Assert.Equal(0x55, ConfigHelper<AppConfig>.Instance.Com.Trigger);
                Assert.Equal("", ConfigHelper<AppConfig>.Instance.Com.DirectReadMax_Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ErrorLogReachesTheFileFromAppConfig()
        {
            var doc = new XmlDocument();
            doc.Load(Repo.File("Main", "App.config"));
            // log4net is configured from the shipped App.config section on the helper assembly's
            // repository, so the file path comes from that config; Single expects exactly one file
            // appender.
            var repository = LogManager.GetRepository(typeof(Log4NetHelper).Assembly);
            XmlConfigurator.Configure(repository, (XmlElement)doc.SelectSingleNode("/configuration/log4net"));
            var file = repository.GetAppenders().OfType<FileAppender>().Single().File;
            var message = "Com.SerialPort_DataReceived " + Guid.NewGuid();
            try
            {
                Log4NetHelper.Error(message, new InvalidOperationException("port gone"));
                string text;
                // FileShare.ReadWrite lets the file be read while the appender still holds it
                // open.
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    text = reader.ReadToEnd();
                Assert.Contains("ERROR Error - " + message, text);
                Assert.Contains("System.InvalidOperationException: port gone", text);
            }
            finally
            {
                // Shutting the repository down closes the appender before the file is deleted.
                repository.Shutdown();
                File.Delete(file);
            }
        }

        [Fact]
        public void XmlAndJsonFilesRoundTrip()
        {
            var status = new DeviceStatusModel { ResistanceMax = "12.500", ResistanceMaxUnit = 0xA2, PercentageMin = "5.0000", Trigger = 0x5A };
            // One temporary file serves both formats; the XML copy is read back before JSON
            // overwrites the file.
            var file = Path.GetTempFileName();
            try
            {
                SerializerHelper.XmlSerialize(file, status);
                var xml = SerializerHelper.XmlDeserialize<DeviceStatusModel>(file);
                SerializerHelper.JsonSerialize(file, status);
                var json = SerializerHelper.JsonDeserialize<DeviceStatusModel>(file);
                foreach (var copy in new[] { xml, json })
                {
                    Assert.Equal("12.500", copy.ResistanceMax);
                    Assert.Equal(0xA2, copy.ResistanceMaxUnit);
                    Assert.Equal("5.0000", copy.PercentageMin);
                    Assert.Equal(0x5A, copy.Trigger);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
