namespace sollazo.Models.Enums
{
    /// <summary>
    /// 方式, the byte sent with the way switch.
    /// </summary>
    public enum WayState
    {
        [System.ComponentModel.Description("上")]
        Up = 0x5A
    }
}
