/*
 * Base form for the plug-in screens: it holds the menu codes the user may open and translates
 * control texts. LoadFormWordMapping reads the table that maps form and control names to word
 * codes. SetFormLanguage then walks the form's controls, grid columns, tool strip items and
 * context menu fields, and replaces each mapped text with the word from the chosen language's
 * table. Texts with no mapping or no word stay unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Common;
using ComponentParts;

namespace FrmTemp
{
    /// <summary>
    /// 所有窗体插件的基类: 菜单权限列表、窗体多语言
    /// </summary>
    public class PublicFrmTemp : Form, IFormManageCompose
    {
        /// <summary>
        /// 当前用户可用的菜单编码
        /// </summary>
        public List<string> FrmAutoList { get; set; } = new List<string>();

        #region 多语言
        /// <summary>
        /// 读取窗体控件与词库编码对照表: dir\MultiLanguageXML\MultiLanguageFormWordMapping.xml
        /// (每行 FormName, ControlName, WordCode)
        /// </summary>
        public List<WordLangMappingModel> LoadFormWordMapping(string dir)
        {
            try
            {
                string file = Path.Combine(dir, "MultiLanguageXML", "MultiLanguageFormWordMapping.xml");
                // A missing file gives an empty list, which makes SetFormLanguage do nothing.
                if (!File.Exists(file)) return new List<WordLangMappingModel>();
                DataSet ds = new DataSet();
                ds.ReadXml(file);
                // Only the first table in the XML is used, and its columns fill FormName,
                // ControlName and WordCode by name.
                return new ConvertHelper<WordLangMappingModel>().ConvertToList(ds.Tables.Count > 0 ? ds.Tables[0] : null);
            }
            catch (Exception ex)
            {
                // Read or parse failures are logged and also give an empty list.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                return new List<WordLangMappingModel>();
            }
        }

        /// <summary>
        /// 处理窗体TEXT转换为对应的语言
        /// </summary>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                // Returns unchanged when there is no word table for the language, the table is
                // empty or no mappings are loaded.
                if (multilingual == null || language == null || !multilingual.ContainsKey(language)) return;
                Hashtable hTable = multilingual[language];
                if (hTable == null || hTable.Count <= 0 || listWordLangMapping == null || listWordLangMapping.Count <= 0) return;
                // The form's Name is the FormName key for every nested control. Context menus are
                // not in Controls, so the loop after this finds ContextMenuStrip fields by
                // reflection and translates their items.
                ChgLang(control.Name, control, listWordLangMapping, hTable);
                //非控件字段: 右键菜单
                foreach (FieldInfo fi in control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (typeof(ContextMenuStrip).IsAssignableFrom(fi.FieldType) && fi.GetValue(control) is ContextMenuStrip cms)
                        ChgItems(control.Name, cms.Items, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 递归修改控件文本
        /// </summary>
        private void ChgLang(string formName, Control ctl, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // The control's own text is set first, then grid headers, tool strip items and child
            // controls are visited recursively.
            string text = GetWordTextByFormControlName(formName, ctl.Name, listWordLangMapping, hTable);
            if (!string.IsNullOrEmpty(text)) ctl.Text = text;
            if (ctl is DataGridView dgv)
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    // Grid columns are matched by column Name, and their HeaderText is changed.
                    text = GetWordTextByFormControlName(formName, col.Name, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(text)) col.HeaderText = text;
                }
            if (ctl is ToolStrip ts) ChgItems(formName, ts.Items, listWordLangMapping, hTable);
            foreach (Control child in ctl.Controls)
                ChgLang(formName, child, listWordLangMapping, hTable);
        }

        private void ChgItems(string formName, ToolStripItemCollection items, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            foreach (ToolStripItem item in items)
            {
                string text = GetWordTextByFormControlName(formName, item.Name, listWordLangMapping, hTable);
                if (!string.IsNullOrEmpty(text)) item.Text = text;
                // Drop-down items recurse, so submenus at any depth are translated.
                if (item is ToolStripDropDownItem dd) ChgItems(formName, dd.DropDownItems, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// 根据窗体名、控件名得到当前语言的文本 (\r\n 转为换行)
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string controlName, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            WordLangMappingModel m = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == controlName);
            // An empty result means no translation, and callers keep the current text.
            if (m == null || m.WordCode == null || hTable[m.WordCode] == null) return string.Empty;
            // A stored literal backslash-r-backslash-n becomes a real line break.
            return hTable[m.WordCode].ToString().Replace("\\r\\n", "\r\n");
        }
        #endregion
    }
}
