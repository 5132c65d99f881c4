using System.Windows.Controls;

namespace CommonControl
{
    /// <summary>
    /// 单元格
    /// </summary>
    public class ccSingleCell : Control
    {
    }
}
namespace CommonControl
{
    public class ccTank : System.Windows.Controls.Control { }
    public class ccSRun : System.Windows.Controls.Control { }
    public class ccFuncButton : System.Windows.Controls.Control { }
}
