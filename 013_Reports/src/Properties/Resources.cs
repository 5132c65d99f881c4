namespace Reports.Properties
{
    /// <summary>
    /// 窗体资源: process = 等待框的图片 (空白占位图)
    /// </summary>
    internal class Resources
    {
        internal static System.Drawing.Bitmap process
        {
            get { return new System.Drawing.Bitmap(64, 64); }
        }
    }
}
