using System.Windows;

namespace Main
{
    /// <summary>
    /// 主窗体及设置窗体的基类
    /// </summary>
    public class CustomWindow : Window
    {
    }
}
