namespace sollazo.Models.Enums
{
    /// <summary>
    /// 显示: this group is reversed, percentage is 0x55 and direct reading 0x5A.
    /// </summary>
    public enum DisplayState
    {
        [System.ComponentModel.Description("百分比")]
        Percent = 0x55
    }
}
