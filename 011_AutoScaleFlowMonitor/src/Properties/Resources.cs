/*
 * Supplies the process image as a new blank 280×25 bitmap, created again on every access.
 */
using System.Drawing;

namespace MeasurementProcess.Properties
{
    /// <summary>
    /// 程序资源：等待框的 process 图片（空白占位图）
    /// </summary>
    internal class Resources
    {
        internal static Bitmap process
        {
            get { return new Bitmap(280, 25); }
        }
    }
}
