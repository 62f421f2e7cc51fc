/*
 * Checks the enum helpers against RUnitTypes and ResultTypes: a description found from an int, a
 * byte or an enum value, empty text for a value that matches no field, Value and Text lists kept
 * in declaration order, and CustomException for a type that is not an enum.
 */
using System.Linq;
using sollazo.Helpers;
using sollazo.Models;
using sollazo.Models.Enums;
using Xunit;

namespace sollazo.Tests
{
    /// <summary>
    /// The descriptions MainWindow shows and saves, and the lists the dialogs and the search window offer.
    /// </summary>
    public class EnumHelperTests
    {
        [Fact]
        public void DescriptionByValueForIntAndByte()
        {
            // The same lookup is called on an int receiver here and on a byte receiver below.
            int unit = 0xA2;
            byte norminalUnit = 0xA3;
            Assert.Equal("KΩ", unit.GetEnumDescriptionByValue(typeof(RUnitTypes)));
            Assert.Equal("MΩ", norminalUnit.GetEnumDescriptionByValue(typeof(RUnitTypes)));
            Assert.Equal("LOW", ((ResultTypes)0xB2).GetEnumDescription());
        }

        [Fact]
        public void ValueWithoutFieldGivesEmptyText()
        {
            // 0xB3 falls between LOW (0xB2) and NULL (0xB4), so it matches no field and the
            // expected result is empty text rather than an exception.
            Assert.Equal("", 0xB3.GetEnumDescriptionByValue(typeof(ResultTypes)));
        }

        [Fact]
        public void GetEnumsKeepsDeclarationOrder()
        {
            var list = EnumHelper.GetEnums(typeof(ResultTypes));
            // The gap at 0xB3 stays a gap: the list follows the declared fields, not a numeric
            // range.
            Assert.Equal(new[] { 0xB0, 0xB1, 0xB2, 0xB4 }, list.Select(x => x.Value));
            Assert.Equal(new[] { "HIGH", "PASS", "LOW", "NULL" }, list.Select(x => x.Text));
        }

        [Fact]
        public void NonEnumTypeIsRefused()
        {
            Assert.Throws<CustomException>(() => EnumHelper.GetEnums(typeof(string)));
            Assert.Throws<CustomException>(() => 1.GetEnumDescriptionByValue(typeof(int)));
        }
    }
}
