/*
 * Builds outgoing packets for the device and parses incoming ones, all framed as Header, a command
 * code, a payload and Endian. Numeric values travel as one byte per character. Digits go as their
 * value 0 to 9, and the point, minus sign, space and overflow marker use bytes from Constant.
 * GetDataBytes encodes values and CalcData decodes them. Resistance and nominal setters add a unit
 * byte checked by GetRtype, percentage setters add none, and switch commands carry one raw byte or
 * nothing. Com's parse loop calls the Analyse methods on frames it has already cut at Header and
 * Endian.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using sollazo.Models;
using sollazo.Models.Models;
using sollazo.Helpers;
using sollazo.Comms;

namespace sollazo.Comms
{
    public class Command
    {


        /// <summary>
        /// Packet: Header, code, one byte per character of the value, unit byte, Endian. Example:
        /// 12.5 Ω gives AB EA 01 02 2E 05 00 00 A1 AF.
        /// </summary>
        public static List<byte> SetResistanceMax(decimal value, int rtype)
        {

            var bytes = new List<byte>();

            bytes.Add(Constant.Header);

            bytes.Add(Constant.ResistanceMax);

            var valueBytes = GetDataBytes(value);

            bytes.AddRange(valueBytes);

            bytes.Add(GetRtype(rtype));

            bytes.Add(Constant.Endian);

            return bytes;
        }


        /// <summary>
        /// Same layout as SetResistanceMax with the ResistanceMin code; throws CustomException
        /// before returning anything if rtype is not one of the four resistance unit bytes.
        /// </summary>
        public static List<byte> SetResistanceMin(decimal value, int rtype)
        {

            var bytes = new List<byte>();

            bytes.Add(Constant.Header);

            bytes.Add(Constant.ResistanceMin);

            var valueBytes = GetDataBytes(value);

            bytes.AddRange(valueBytes);

            bytes.Add(GetRtype(rtype));

            bytes.Add(Constant.Endian);

            return bytes;

        }




        /// <summary>
        /// No unit byte follows the value, which matches AnalyseValue treating everything between
        /// the code and Endian as the value.
        /// </summary>
        public static List<byte> SetPercentageMax(decimal value)
        {
            var bytes = new List<byte>();

            bytes.Add(Constant.Header);

            bytes.Add(Constant.PercentageMax);

            var valueBytes = GetDataBytes(value);

            bytes.AddRange(valueBytes);

            bytes.Add(Constant.Endian);

            return bytes;
        }

        public static List<byte> SetPercentageMin(decimal value)
        {
            var bytes = new List<byte>();

            bytes.Add(Constant.Header);

            bytes.Add(Constant.PercentageMin);

            var valueBytes = GetDataBytes(value);

            bytes.AddRange(valueBytes);



            bytes.Add(Constant.Endian);

            return bytes;
        }


        /// <summary>
        /// Same layout as the resistance setters, including the unit byte validated by GetRtype.
        /// </summary>
        public static List<byte> SetNorminal(decimal value, int rtype)
        {
            var bytes = new List<byte>();

            bytes.Add(Constant.Header);

            bytes.Add(Constant.Norminal);

            var valueBytes = GetDataBytes(value);
            bytes.AddRange(valueBytes);

            bytes.Add(GetRtype(rtype));

            bytes.Add(Constant.Endian);

            return bytes;

        }
            




        /// <summary>
        /// b is written unchanged; nothing limits it to SwitchOn or SwitchOff.
        /// </summary>
        public static List<byte> SetClear(byte b)
        {

            return SetSwitch(Constant.Clear, b);

        }

        public static List<byte> SetFenXuan(byte b)
        {

            return SetSwitch(Constant.FenXuan, b);

        }

        public static List<byte> SetXunXiang(byte b)
        {

            return SetSwitch(Constant.XunXiang, b);

        }

        public static List<byte> SetDisplay(byte b)
        {

            return SetSwitch(Constant.Display, b);

        }

        public static List<byte> SetSpeed(byte b)
        {

            return SetSwitch(Constant.Speed, b);

        }

        public static List<byte> SetWay(byte b)
        {

            return SetSwitch(Constant.Way, b);

        }

        public static List<byte> SetTrigger(byte b)
        {

            return SetSwitch(Constant.Trigger, b);

        }

        /// <summary>
        /// Single and Init carry no payload, so each packet is three bytes; for example, Init gives
        /// AB AD AF.
        /// </summary>
        public static List<byte> Single()
        {

            return SetSwitch(Constant.Single);
        }

        public static List<byte> Init()
        {

            return SetSwitch(Constant.Init);
        }


        /// <summary>
        /// A null b leaves the payload byte out entirely rather than writing zero.
        /// </summary>
        private static List<byte> SetSwitch(byte code, byte? b = null)
        {
            var bytes = new List<byte>();

            bytes.Add(Constant.Header);

            bytes.Add(code);

            if(b.HasValue)
                bytes.Add(b.Value);

            bytes.Add(Constant.Endian);

            return bytes;
        }

        /// <summary>
        /// Turns each digit of the packed decimal string into its numeric value (0 to 9) and each
        /// '.' into DataDot; the value is written with the invariant culture, so the point is always
        /// '.'. Other characters such as '-' are silently dropped.
        /// </summary>
        private static List<byte> GetDataBytes(decimal value)
        {
            var bytes = new List<byte>();

            var sValue = value.ToString(CultureInfo.InvariantCulture);

            sValue = UtilHelper.PackDecimalString(sValue);

            for (int i = 0; i < sValue.Length; i++)
            {
                string s = sValue.Substring(i, 1);

                if (s == ".")
                {
                    bytes.Add(Constant.DataDot);
                }
                else
                {
                    byte b = 0;

                    if (byte.TryParse(s, out b))
                    {
                        bytes.Add(b);
                    }
                }
            }


            return bytes;
        }


        /// <summary>
        /// Returns the byte it was given, but only for the four resistance units. The int is
        /// compared with the byte constants, so 160 (0xA0) passes, while Percentage 0xA4 or any
        /// other value throws CustomException.
        /// </summary>
        private static byte GetRtype(int rtype)
        {
            switch (rtype)
            {
                case Constant.MilliOhm:
                    return Constant.MilliOhm;

                case Constant.Ohm:
                    return Constant.Ohm;

                case Constant.KOhm:
                    return Constant.KOhm;

                case Constant.MOhm:
                    return Constant.MOhm;
                default:
                    throw new CustomException("电阻单位不正确");
            }
        }


        /// <summary>
        /// Drops Header and code at the front and the unit and Endian at the end, then takes the
        /// unit from the second-to-last byte. Example: AB EA 01 02 2E 05 00 00 A1 AF gives d
        /// "12.500" and b 0xA1.
        /// </summary>
        public static void AnalyseUnitPackage(byte[] bs, out string d, out byte b)
        {
            int length = bs.Length;

            byte[] dataBs = bs.Skip(2).Take(bs.Length - 4).ToArray();

            byte rtype = bs.Skip(length - 2).Take(1).First();

            d = CalcData(dataBs);

            b = rtype;
        }

        /// <summary>
        /// Skips Header and code and drops only the last byte, Endian; for example, AB ED 01 00 AF
        /// gives "10".
        /// </summary>
        public static void AnalyseValue(byte[] bs, out string d)
        {

            byte[] dataBs = bs.Skip(2).ToArray();


            dataBs = dataBs.Take(dataBs.Length - 1).ToArray();


            d = CalcData(dataBs);
        }


        /// <summary>
        /// Expects at least 9 bytes: seven switch bytes after Header and code. A shorter frame
        /// throws IndexOutOfRangeException, which the parse loop logs.
        /// </summary>
        public static DeviceStatusModel AnalyseStatus(byte[] bs)
        {

            DeviceStatusModel model = new DeviceStatusModel();

            model.Clear = bs[2];
            model.Fenxuan = bs[3];
            model.XunXiang = bs[4];
            model.Display = bs[5];
            model.Speed = bs[6];
            model.Way = bs[7];
            model.Trigger = bs[8];

            return model;
        }

        /// <summary>
        /// Measurement frames have no code byte: the value fills bytes 1 to 6, followed by the
        /// unit, result and state bytes. Example: AB 01 02 2E 05 00 00 A1 B1 C0 AF gives Data
        /// "12.500", UnitType A1, Result_Pass and State_DirectRead.
        /// </summary>
        public static DataModel AnalyseData(byte[] bs)
        {

            int length = bs.Length;

            if (length != 11) throw new CustomException("数据包不正确");

            if (bs[0] != Constant.Header) throw new CustomException("数据包头不正确");

            if (bs[length - 1] != Constant.Endian) throw new CustomException("数据包结束符不正确");

            DataModel dataModel = new DataModel();

            dataModel.Data = CalcData(bs.Skip(1).Take(6).ToArray());

            dataModel.UnitType = bs.Skip(7).Take(1).First();

            dataModel.Result = bs.Skip(8).Take(1).First();

            dataModel.State = bs.Skip(9).Take(1).First();
            return dataModel;

        }

        /// <summary>
        /// Marker bytes become '-', '.', ' ' or "U"; any other byte is appended as its decimal
        /// number. Digits 0 to 9 therefore give one character each, but a stray byte such as 171
        /// appends "171".
        /// </summary>
        private static string CalcData(byte[] bs)
        {

            string result = "";
            for (int i = 0; i < bs.Length; i++)
            {

                if (bs[i] == Constant.DataNegative) result += "-";
                else if (bs[i] == Constant.DataDot) result += ".";
                else if (bs[i] == Constant.DataSpace) result += " ";
                else if (bs[i] == Constant.OverByte) result += "U";
                else result += bs[i];


            }
            return result;

        }
    }
}
