/*
 * Measurement states coded 0xC0 to 0xC4, each with a Description text, matching the int State and
 * StrState pair kept in DataModel.
 */
namespace sollazo.Models.Enums
{
    public enum MeasureState
    {
        [System.ComponentModel.Description("直读")]
        DirectRead = 0xC0,
        [System.ComponentModel.Description("出错")]
        Error = 0xC1,
        [System.ComponentModel.Description("上超")]
        MaxOver = 0xC2,
        [System.ComponentModel.Description("下超")]
        MinOver = 0xC3,
        [System.ComponentModel.Description("百分比")]
        Percentage = 0xC4
    }
}
