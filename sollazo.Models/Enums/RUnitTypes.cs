/*
 * Resistance units coded 0xA0 to 0xA4, each carrying its unit symbol as a Description; MilliOhm
 * through MOhm rise in code order.
 */
namespace sollazo.Models.Enums
{
    public enum RUnitTypes
    {
        /// <summary>
        /// 毫欧
        /// </summary>
        [System.ComponentModel.Description("mΩ")]
        MilliOhm = 0xA0,
        /// <summary>
        /// 欧
        /// </summary>
        [System.ComponentModel.Description("Ω")]
        Ohm = 0xA1,
        /// <summary>
        /// 千欧
        /// </summary>
        [System.ComponentModel.Description("KΩ")]
        KOhm = 0xA2,
        /// <summary>
        /// 兆欧
        /// </summary>
        [System.ComponentModel.Description("MΩ")]
        MOhm = 0xA3,
        /// <summary>
        /// Percentage follows at 0xA4 but names no resistance unit.
        /// </summary>
        [System.ComponentModel.Description("%")]
        Percentage = 0xA4,
    }
}
