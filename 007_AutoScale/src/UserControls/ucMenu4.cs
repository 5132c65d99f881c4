/*
 * 菜单栏 (AutoScale.UserControls.ucMenu4): the main window's menu bar; the menu part (MenuAuth) fills mRoot
 * with the menus the signed-in user may use (IMenuCompose.IGenerateMenu(ref Menu)).
 */
using System.Windows.Controls;

namespace AutoScale.UserControls
{
    public class ucMenu4 : UserControl
    {
        public Menu mRoot = new Menu();

        public ucMenu4()
        {
            this.Content = mRoot;
        }
    }
}
