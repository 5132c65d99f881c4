/*
 * 菜单窗体 (AutoScale.Forms.Classes.FormParts): the Windows Forms screen exported under a menu code ("name") in the
 * ComposeParts folders, composed with SystemConfig, LoginUser and Languages (AddInFormParts), as the main window's
 * menu click opens it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AutoScale.ComposeParts;
using ComponentParts;

namespace AutoScale.Forms.Classes
{
    public static class FormParts
    {
        /// <summary>
        /// 菜单编码对应的窗体; 无此编码时为 null
        /// </summary>
        public static Form GetForm(string menuCode, Dictionary<string, string> systemConfig, Dictionary<string, string> loginUser, Dictionary<string, Hashtable> languages, List<string> authList, IComposeEvent.ActionReturnEventArgs getExpiryDateDog)
        {
            string[] dirs = Directory.GetDirectories(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts")).Select(d => "ComposeParts\\" + Path.GetFileName(d)).ToArray();
            var export = new AddInFormParts(dirs, systemConfig, loginUser, languages, getExpiryDateDog).ext_FormPartLists.FirstOrDefault(o => o.Metadata["name"] as string == menuCode);
            if (export == null) return null;
            IFormManageCompose frm = export.CreateExport().Value;
            frm.FrmAutoList = authList;
            return (Form)frm;
        }
    }
}
