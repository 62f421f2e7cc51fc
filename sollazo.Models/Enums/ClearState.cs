namespace sollazo.Models.Enums
{
    /// <summary>
    /// 清零, the byte sent with the clear switch.
    /// </summary>
    public enum ClearState
    {
        [System.ComponentModel.Description("关")]
        Off = 0x5A
    }
}
