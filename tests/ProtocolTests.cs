/*
 * Checks Command's packet builders and frame decoders byte by byte, along with
 * UtilHelper.PackDecimalString. Every outgoing packet is AB, a code byte, a body and AF.
 * Resistance settings carry six value characters and then a unit byte, percentages carry only the
 * six characters, and switches carry one byte. The decoding tests pass whole reply frames to
 * AnalyseData, AnalyseUnitPackage, AnalyseValue and AnalyseStatus and compare the resulting
 * fields.
 */
using System.Collections.Generic;
using System.Globalization;
using sollazo.Comms;
using sollazo.Helpers;
using sollazo.Models;
using Xunit;

namespace sollazo.Tests
{
    /// <summary>
    /// The packets that MainWindow and the setting dialogs send, and the decoding of the tester's frames.
    /// </summary>
    public class ProtocolTests
    {
        private static byte[] Bytes(List<byte> packet) => packet.ToArray();

        [Fact]
        public void ResistanceLimitPacketCarriesSixCharactersAndUnit()
        {
            // Worked example: 12.5 becomes "12.500", with each digit sent as its own value and the
            // point as 2E, giving 01 02 2E 05 00 00, followed by Constant.Ohm as A1.
            Assert.Equal(new byte[] { 0xAB, 0xEA, 0x01, 0x02, 0x2E, 0x05, 0x00, 0x00, 0xA1, 0xAF },
                Bytes(Command.SetResistanceMax(12.5m, Constant.Ohm)));
            // 0.5 becomes "0.5000", so the body starts 00 2E; Constant.KOhm goes out as A2.
            Assert.Equal(new byte[] { 0xAB, 0xEB, 0x00, 0x2E, 0x05, 0x00, 0x00, 0x00, 0xA2, 0xAF },
                Bytes(Command.SetResistanceMin(0.5m, Constant.KOhm)));
            Assert.Equal(new byte[] { 0xAB, 0xEC, 0x03, 0x03, 0x2E, 0x03, 0x00, 0x00, 0xA3, 0xAF },
                Bytes(Command.SetNorminal(33.3m, Constant.MOhm)));

            // Regional settings with a comma as the decimal separator still send the point.
            var culture = CultureInfo.CurrentCulture;
            // Only the separator changes on an invariant clone, so this assertion isolates the
            // decimal point from any other culture setting.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            try
            {
                CultureInfo.CurrentCulture = comma;
                Assert.Equal(new byte[] { 0xAB, 0xEA, 0x01, 0x02, 0x2E, 0x05, 0x00, 0x00, 0xA1, 0xAF },
                    Bytes(Command.SetResistanceMax(12.5m, Constant.Ohm)));
            }
            finally
            {
                // Restoring the culture in finally keeps the comma setting from reaching later
                // code on this thread, even when the assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Each case yields six characters: a whole number gains a point and trailing zeros, a
        /// five-digit integer gets a zero on the left, and a longer fraction is cut after six
        /// characters.
        /// </summary>
        [Theory]
        [InlineData("12", "12.000")]
        [InlineData("12345", "012345")]
        [InlineData("0.123456", "0.1234")]
        public void PackDecimalStringGivesSixCharacters(string value, string packed)
        {
            Assert.Equal(packed, UtilHelper.PackDecimalString(value));
        }

        [Fact]
        public void PercentageAndSwitchPackets()
        {
            // 7.5 packs as "7.5000"; no unit byte follows, so a percentage packet is one byte
            // shorter than a resistance packet.
            Assert.Equal(new byte[] { 0xAB, 0xED, 0x07, 0x2E, 0x05, 0x00, 0x00, 0x00, 0xAF },
                Bytes(Command.SetPercentageMax(7.5m)));
            Assert.Equal(new byte[] { 0xAB, 0xEF, 0x02, 0x2E, 0x02, 0x05, 0x00, 0x00, 0xAF },
                Bytes(Command.SetPercentageMin(2.25m)));
            // A switch packet holds only the state byte between the code and AF.
            Assert.Equal(new byte[] { 0xAB, 0xDC, 0x5A, 0xAF }, Bytes(Command.SetTrigger(0x5A)));
            Assert.Equal(new byte[] { 0xAB, 0x9D, 0xAF }, Bytes(Command.Single()));
            Assert.Equal(new byte[] { 0xAB, 0xAD, 0xAF }, Bytes(Command.Init()));
        }

        [Fact]
        public void UnitOtherThanResistanceIsRefused()
        {
            // Constant.Percentage and 0 are not resistance units, so the builders throw instead of
            // returning a packet.
            Assert.Throws<CustomException>(() => Command.SetResistanceMax(1m, Constant.Percentage));
            Assert.Throws<CustomException>(() => Command.SetNorminal(1m, 0));
        }

        [Fact]
        public void ReadingIsDecoded()
        {
            // Frame layout: AB, six value bytes, unit, result, state, AF. Here 0A and 20 in the
            // value field come out as "U" and a space, so the decoded text is not limited to
            // digits, sign and point.
            var data = Command.AnalyseData(new byte[] { 0xAB, 0x2D, 0x01, 0x2E, 0x05, 0x0A, 0x20, 0xA1, 0xB1, 0xC0, 0xAF });
            Assert.Equal("-1.5U ", data.Data);
            Assert.Equal(0xA1, data.UnitType);
            Assert.Equal(0xB1, data.Result);
            Assert.Equal(0xC0, data.State);
            // A freshly decoded reading starts out unread.
            Assert.False(data.IsRead);
        }

        /// <summary>
        /// Each frame breaks one rule: the first has only five value bytes, the second starts with
        /// AA, and the third ends with AE.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0xAB, 0x01, 0x02, 0x2E, 0x05, 0x00, 0xA1, 0xB1, 0xC0, 0xAF })]
        [InlineData(new byte[] { 0xAA, 0x01, 0x02, 0x2E, 0x05, 0x00, 0x00, 0xA1, 0xB1, 0xC0, 0xAF })]
        [InlineData(new byte[] { 0xAB, 0x01, 0x02, 0x2E, 0x05, 0x00, 0x00, 0xA1, 0xB1, 0xC0, 0xAE })]
        public void MalformedReadingIsRefused(byte[] frame)
        {
            Assert.Throws<CustomException>(() => Command.AnalyseData(frame));
        }

        [Fact]
        public void InitRepliesAreDecoded()
        {
            // The unit reply is split into the six value characters as text and the unit byte on
            // its own.
            Command.AnalyseUnitPackage(new byte[] { 0xAB, 0xEA, 0x01, 0x02, 0x2E, 0x05, 0x00, 0x00, 0xA2, 0xAF },
                out var resistance, out var unit);
            Assert.Equal("12.500", resistance);
            Assert.Equal(0xA2, unit);

            Command.AnalyseValue(new byte[] { 0xAB, 0xED, 0x05, 0x2E, 0x00, 0x00, 0x00, 0x00, 0xAF }, out var percentage);
            Assert.Equal("5.0000", percentage);

            // The seven status bytes follow the order clear, fenxuan, xunxiang, display, speed,
            // way, trigger; alternating 5A and 55 makes any swapped pair fail.
            var status = Command.AnalyseStatus(new byte[] { 0xAB, 0xAC, 0x5A, 0x55, 0x5A, 0x55, 0x5A, 0x55, 0x5A, 0xAF });
            Assert.Equal(new byte[] { 0x5A, 0x55, 0x5A, 0x55, 0x5A, 0x55, 0x5A },
                new[] { status.Clear, status.Fenxuan, status.XunXiang, status.Display, status.Speed, status.Way, status.Trigger });
        }
    }
}
