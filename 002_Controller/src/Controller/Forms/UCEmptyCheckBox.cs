/*
 * Shows one check box bound to an empty-run test value kept in a Redis-backed device group, and
 * writes it back from a right-click Save menu. The data constructor picks the devices out of the
 * first device service, creates a RedisGroup for them, hooks its read and write completion events
 * and requests an asynchronous read. The read callback sets the check box on the UI thread. Save
 * writes "1" or "0" into the devices, and the write callback either reports a failure or reads the
 * values back and reports success. On construction, control, menu and status-strip texts are also
 * replaced from the shared language tables in Mtd.
 */
namespace Controller.Forms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Printing;
    using System.Reflection;
    using System.Windows.Forms;
    using global::Common;
    using Controller.Forms.Common;
    using ControllerLib;
    using RedisService.Redis;
    using RedisService.DeviceItem;
    using global::FrmTemp;
    using System.Data;
    using Opc.Ua;
    using System.Linq;

    /// <summary>
    /// 空车检测选择
    /// </summary>
    public class UCEmptyCheckBox : UserControl
    {
        public List<DeviceService> deviceServices = new List<DeviceService>();
        public RedisDatabaseEx redisDbEx;

        /// <summary>
        /// Created only in Binding, and only after a matching device list is found; the
        /// parameterless constructor leaves it null.
        /// </summary>
        private RedisGroup redisEmptyRun;
        /// <summary>
        /// Set by SetFormLanguage before any of its early returns; ChgLang and ChgLang2 read its
        /// Name and fields, so it must be assigned before either runs.
        /// </summary>
        private Control FrmControl;
        /// <summary>
        /// GetDeviceEmpty and SetParameter return early while this is null, so no read or write is
        /// sent until Binding has found devices.
        /// </summary>
        private List<Device> deviceEmpty = null;//初始为null，赋值时会不同
        private CheckBox EmptycheckBox;
        private IContainer components = null;
        protected ContextMenuStrip Defaults;
        private ToolStripMenuItem tsmiSave;

        #region 构造函数
        /// <summary>
        /// Builds only the designer controls; no devices are bound and no Load read is hooked, so
        /// this instance never reads or writes Redis.
        /// </summary>
        public UCEmptyCheckBox()
        {
            this.InitializeComponent();
        }
        public UCEmptyCheckBox(List<DeviceService> deviceServices, RedisDatabaseEx redisDbEx)
        {
            this.InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            // Binding runs inside the constructor, before the Load handler below is attached, so
            // its own read can complete before the window handle exists.
            this.Binding();
            this.Load += (s, e) => GetDeviceEmpty();   //控件建好后再读一次: 建好前读完的值显示不了
        }

        #endregion
        #region 数据绑定
        private void Binding()
        {
            try
            {
                //设置多语言
                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);

                List<Group> groups = new List<Group>();
                // Only the first service's groups are used; an empty service list yields null and
                // the method returns with deviceEmpty still null.
                groups = deviceServices.Select(s => s.Groups).FirstOrDefault();

                if (groups == null || groups.Count <= 0)
                {
                    return;
                }

                List<Device> devices = new List<Device>();
                // Takes the first group named "PropertyParameter" with Num 0; if none matches,
                // devices is null, the next line throws and the catch logs it, leaving deviceEmpty
                // null.
                devices = groups.Where(w => w.Name == "PropertyParameter" && w.Num == 0).Select(s => s.Devices).FirstOrDefault();
                deviceEmpty = devices.Where(w => w.ClientHandle == 3).ToList();

                // Both handlers are attached before any read is requested below or on Load, so no
                // completion is missed.
                this.redisEmptyRun = redisDbEx.CreateGroup(deviceEmpty);
                this.redisEmptyRun.AsyncReadComplete += new RedisGroup.AsyncReadCompleteEventHandler(this.RedisEmptyRun_AsyncReadComplete);
                this.redisEmptyRun.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(this.RedisEmptyRun_AsyncWriteComplete);


                // Seeds the box from cached values; with several devices the last one decides, "1"
                // checks it and any other value clears it, and an empty list leaves it as
                // designed.
                foreach (Device dev in deviceEmpty)
                {
                    EmptycheckBox.Checked = dev.Value == "1" ? true : false;
                }


                //获取空车检测值 
                this.GetDeviceEmpty();

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        #endregion

        #region 空车检测
        /// <summary>
        /// On the first device whose ResultID is not Successed, it logs that address, shows the
        /// save error and returns without re-reading. When every device succeeded, it reads the
        /// values back so the box reflects what was stored, then shows success.
        /// </summary>
        private void RedisEmptyRun_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                //写入结果
                foreach (Device dev in ItemValues)
                {
                    if (dev.ResultID != OperationEnum.Successed)
                    {
                        string msg = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        var logList = new ArrayList();
                        logList.Add("系统参数设置错误:" + dev.Address);
                        Log.GetIns().WriteReadmeLog(logList);
                        MessageBox.Show(msg);
                        return;
                    }
                }

                this.GetDeviceEmpty();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// redis读取回调
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisEmptyRun_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // The box may only be changed on the UI thread, so the update is marshalled with
                // Invoke; before the control's handle exists Invoke throws, which the catch below
                // logs, and the Load read then supplies the value.
                this.Invoke(new Action(() =>
                {
                    // 空车检测
                    foreach (Device dev in ItemValues)
                    {
                        Device qryDev = deviceEmpty.Where(w => w.Address == dev.Address).FirstOrDefault();

                        // As in Binding, the last device in the result decides; a failed read
                        // clears the box rather than keeping the old state.
                        if (dev.ResultID == OperationEnum.Successed)
                        {
                            EmptycheckBox.Checked = dev.Value == "1" ? true : false;
                        }
                        else
                        {
                            EmptycheckBox.Checked = false;
                        }
                    }
                }));

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        #endregion

        #region 从Redis获取数据
        /// <summary>
        /// Only starts the read; the values arrive later in RedisEmptyRun_AsyncReadComplete.
        /// </summary>
        private void GetDeviceEmpty()
        {
            if (deviceEmpty == null)
                return;
            this.redisEmptyRun.AsynRead(deviceEmpty);
        }

        /// <summary>
        /// 右键保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            // Reached from tsmiSave in the Defaults context menu, which is this control's
            // right-click menu.
            this.SetParameter();
        }



        /// <summary>
        /// 写数据
        /// </summary>
        private void SetParameter()
        {
            try
            {
                if (deviceEmpty == null)
                    return;
                // Devices whose Value is null or empty keep it unchanged, yet the whole list is
                // still passed to AsyncWrite below; the outcome is handled in
                // RedisEmptyRun_AsyncWriteComplete.
                foreach (var item in deviceEmpty)
                {
                    //当Value为空时
                    if (item is null || String.IsNullOrEmpty(item.Value))
                    {

                        continue;

                    }

                    // A checked box stores "1" and an unchecked one "0", matching how the read
                    // side interprets the value.
                    item.Value = EmptycheckBox.Checked ? "1" : "0";
                }

                this.redisEmptyRun.AsyncWrite(deviceEmpty);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }
        #endregion
        #region 设置多语言

        /// <summary>
        /// 设置界面上Label控件文字
        /// </summary>
        /// <param name="control">当前窗体Control对象</param>
        /// <param name="language">多语言键值</param>
        /// <param name="multilingual">多语言配置</param>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                FrmControl = control;

                // Any missing language, empty word table or empty mapping list leaves every text
                // as designed.
                if (multilingual == null) return;
                if (multilingual.Count <= 0) return;
                if (!multilingual.ContainsKey(language)) return;

                Hashtable hTable = multilingual[language];

                if (hTable == null || hTable.Count <= 0) return;

                if (listWordLangMapping == null) return;
                if (listWordLangMapping.Count <= 0) return;

                this.SetLanguage(control, language, listWordLangMapping, hTable);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);

            }
        }

        /// <summary>
        /// ChgLang walks the control tree, then ChgLang2 handles menus and status strips held in
        /// fields, which are not part of Controls.
        /// </summary>
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                this.ChgLang(ctrl, language, listWordLangMapping, hTable);
                this.ChgLang2(language, listWordLangMapping, hTable);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 窗口改变语言
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="language"></param>
        /// <param name="listWordLangMapping"></param>
        /// <param name="hTable"></param>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string str = string.Empty;
            string text = string.Empty;
            string formName = string.Empty;

            // Every lookup is keyed by FrmControl's Name plus the control's Name; Binding passes
            // this control, so its own Name is the form key.
            formName = FrmControl.Name;

            str = ctl.Name;
            text = this.GetWordTextByFormControlName(formName, str, language, listWordLangMapping, hTable);

            // The current text is kept unless a translation was found.
            ctl.Text = string.IsNullOrEmpty(text) ? ctl.Text : text;

            foreach (object ctlProperty in ctl.Controls)
            {
                // Types are compared exactly, so subclasses of Label, Button, DataGridView or
                // CheckBox take no branch here, though their children are still visited by the
                // recursion.
                if (ctlProperty.GetType() == typeof(Label))
                {
                    str = ((Label)ctlProperty).Name;
                    text = this.GetWordTextByFormControlName(formName, str, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Turns a literal backslash-r-backslash-n in the word text into a real
                        // line break.
                        text = text.Replace("\\r\\n", "\r\n");
                        ((Label)ctlProperty).Text = text;
                    }
                }
                else if (ctlProperty.GetType() == typeof(Button))
                {
                    str = ((Button)ctlProperty).Name;
                    text = this.GetWordTextByFormControlName(formName, str, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(text))
                    {
                        text = text.Replace("\\r\\n", "\r\n");
                        ((Button)ctlProperty).Text = text;
                    }
                }
                else if (ctlProperty.GetType() == typeof(DataGridView))
                {
                    // Grid columns are matched by column Name and only their HeaderText changes.
                    foreach (DataGridViewColumn dataGridViewColumn in ((DataGridView)ctlProperty).Columns)
                    {
                        str = dataGridViewColumn.Name;
                        text = this.GetWordTextByFormControlName(formName, str, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(text))
                        {
                            text = text.Replace("\\r\\n", "\r\n");
                            dataGridViewColumn.HeaderText = text;
                        }
                    }
                }
                else if (ctlProperty.GetType() == typeof(CheckBox))
                {
                    str = ((CheckBox)ctlProperty).Name;
                    text = this.GetWordTextByFormControlName(formName, str, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(text))
                    {
                        text = text.Replace("\\r\\n", "\r\n");
                        ((CheckBox)ctlProperty).Text = text;
                    }
                }
                // Recurses into every child whatever its type, so controls nested in panels or
                // other containers are translated too.
                this.ChgLang((Control)ctlProperty, language, listWordLangMapping, hTable);
            }
        }
        /// <summary>
        /// 改变窗口中的斜杠右键菜单语言
        /// </summary>
        /// <param name="language"></param>
        /// <param name="listWordLangMapping"></param>
        /// <param name="hTable"></param>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Reads the non-public instance fields of FrmControl's runtime type; here that
            // includes the protected Defaults menu.
            FieldInfo[] fi = FrmControl.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);

            for (int k = 0; k < fi.Length; k++)
            {
                // Matches on the exact type name, so fields typed as subclasses of these strips
                // are skipped.
                switch (fi[k].FieldType.Name)
                {
                    case "ContextMenuStrip":

                        ContextMenuStrip menu = (ContextMenuStrip)(fi[k].GetValue(FrmControl));
                        // Each menu item is cast to ToolStripMenuItem; any other item type throws,
                        // and SetLanguage's catch logs it and skips the remaining fields.
                        foreach (ToolStripMenuItem item in menu.Items)
                        {
                            string text = this.GetWordTextByFormControlName(FrmControl.Name, item.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(text))
                            {
                                item.Text = text.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;

                    case "StatusStrip":

                        StatusStrip stasbar = (StatusStrip)(fi[k].GetValue(FrmControl));
                        foreach (object ctlProperty in stasbar.Items)
                        {
                            // Only items whose type is exactly ToolStripStatusLabel are
                            // translated; other status-strip items are left alone.
                            if (ctlProperty.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel lbl = (ToolStripStatusLabel)ctlProperty;
                                string text = this.GetWordTextByFormControlName(FrmControl.Name, lbl.Name, language, listWordLangMapping, hTable);
                                lbl.Text = string.IsNullOrEmpty(text) ? lbl.Text : text;
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 查找出字声
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="ControlName"></param>
        /// <param name="language"></param>
        /// <param name="listWordLangMapping"></param>
        /// <param name="hTable"></param>
        /// <returns></returns>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string result;
            try
            {
                if (listWordLangMapping == null)
                {
                    result = string.Empty;
                }
                else
                {
                    // Uses the first mapping whose FormName and ControlName both match; its
                    // WordCode is then looked up in the language table.
                    WordLangMappingModel wordLangMappingModel = listWordLangMapping.Find(delegate (WordLangMappingModel o)
                    {
                        return o.FormName == formName && o.ControlName == ControlName;
                    });
                    if (wordLangMappingModel != null)
                    {
                        // An empty string means "no translation" to every caller: no mapping, a
                        // missing key or a null entry all give empty, so existing text stays.
                        result = (hTable.ContainsKey(wordLangMappingModel.WordCode) && hTable[wordLangMappingModel.WordCode] != null) ? hTable[wordLangMappingModel.WordCode].ToString() : string.Empty;
                    }
                    else
                    {
                        result = string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                // Lookup errors are logged and reported as no translation, so one bad entry does
                // not stop the rest.
                Log.GetIns().WriteErrorLog(e);
                result = string.Empty;
            }
            return result;
        }
        #endregion
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the Defaults context menu, so this disposes the menu; the check box
            // is disposed by the base class as a child control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.EmptycheckBox = new System.Windows.Forms.CheckBox();
            this.Defaults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.Defaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // EmptycheckBox
            // 
            this.EmptycheckBox.AutoSize = true;
            this.EmptycheckBox.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.EmptycheckBox.Location = new System.Drawing.Point(68, 69);
            this.EmptycheckBox.Name = "EmptycheckBox";
            this.EmptycheckBox.Size = new System.Drawing.Size(104, 23);
            this.EmptycheckBox.TabIndex = 2;
            this.EmptycheckBox.Text = "空车试机";
            this.EmptycheckBox.UseVisualStyleBackColor = true;
            // 
            // Defaults
            // 
            this.Defaults.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.Defaults.Name = "cms1";
            this.Defaults.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // UCEmptyCheckBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.Defaults;
            this.Controls.Add(this.EmptycheckBox);
            this.Name = "UCEmptyCheckBox";
            this.Size = new System.Drawing.Size(600, 674);
            this.Defaults.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
