using System.Windows;

namespace GarlaVo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Value the service reports for an unread model or plate; DrawCutBoard leaves such a plate
        /// out of the car's label.
        /// </summary>
        public static string UnKnownKey = "UNKNOWN";
        public static string KnownKey = "已识别";
        public static string ErrKey = "识别错误";
        public static string RightKey = "识别正确";
    }
}
