/*
 * Shows a material consumption report whose table columns are built at runtime from the supplied
 * DataTable. On load, ModifyRdlc reads a template RDLC file and renames each DataTable column to a
 * unique random four-letter name. For each column, SetRdlcColumn clones a template field, column,
 * header cell and detail cell and points them at that name. ModifyRdlc then writes a page width
 * computed from the column widths and marks the table's first column and row members.
 * GetRdlcStream turns the edited XML into a stream for the viewer, and the renamed table is bound
 * so its column names match the new field expressions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using System.IO;
using System.Drawing.Imaging;
using System.Xml;

namespace Reports
{
    public class frm_Rpt_RdlcMaterialConsumptionExport : Form
    {
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        /// <summary>
        /// Table to display; its columns are renamed in place by ModifyRdlc, so the caller's
        /// DataTable changes too.
        /// </summary>
        DataTable dtOrderCost = null;
        public frm_Rpt_RdlcMaterialConsumptionExport()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Main entry point; the parameterless constructor leaves the table null.
        /// </summary>
        public frm_Rpt_RdlcMaterialConsumptionExport(DataTable pDtOrderCost)
        {
            InitializeComponent();
            dtOrderCost = pDtOrderCost;

        }

        private void frm_Rpt_RdlcMaterialConsumptionExport_Load(object sender, EventArgs e)
        {

            this.Text = GetLangName("frm_Rpt_MaterialConsumption","原料耗用查询");
            // Timestamp such as "240105093015" appended to the display name so each saved file
            // gets its own name.
            string splxm = System.DateTime.Now.ToString("yyMMddHHmmss");
            // Must run before the data source is bound, because it renames the table columns that
            // the report fields refer to.
            XmlDocument xmlmodifyDoc = ModifyRdlc(dtOrderCost);

            using (Stream s = GetRdlcStream(xmlmodifyDoc))
            {
                reportViewer1.LocalReport.DisplayName = this.Text + splxm;//报表另存时文件的名称
                // Loads the edited definition from memory instead of a report path, since the
                // column layout exists only in the modified XmlDocument.
                reportViewer1.LocalReport.LoadReportDefinition(s);//加载修改后的XmlDocument对象
                reportViewer1.LocalReport.DataSources.Clear();
                // "MaterialConsumptionE" must match the dataset name declared in the template
                // RDLC.
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("MaterialConsumptionE", dtOrderCost));
                reportViewer1.Messages = new Reports.Common.ReportViewMessageClass();//设置本地语言
                reportViewer1.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.Normal);
                reportViewer1.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.Percent;//缩放
                reportViewer1.ZoomPercent = 100;
                // PTitle carries the localized form title into the report header.
                ReportParameter[] ps ={ new ReportParameter("PTitle", this.Text)};
                reportViewer1.LocalReport.SetParameters(ps);
                this.reportViewer1.RefreshReport();


            }

        }

        /// <summary>
        /// 根据数据表的列修改报表定义
        /// </summary>
        /// <returns></returns>
        private XmlDocument ModifyRdlc(DataTable dt)
        {
            // The template on disk is never written back; every load starts again from the same
            // file.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Reports.Common.Mtd.AssemblyDirectory + @"/Reports/MaterialConsumption.rdlc");//加载XML文档
            // Caption is read before ColumnName is replaced; for a column with no explicit caption
            // it returns the old column name, which then becomes the header text.
            foreach (DataColumn col in dt.Columns)
            {
                string colDisplayName = col.Caption;//获取表格的实际显示名 
                col.ColumnName = GetColName(4);
                string colName = col.ColumnName;
                SetRdlcColumn(xmlDoc, colName, colDisplayName);
            }
            double PaperWidth = 0;//页宽
            XmlNodeList Tablixs = xmlDoc.GetElementsByTagName("TablixColumns");//获取所有节点集合
            // Sums the widths of every TablixColumn except the first child, skipping the template
            // column; for two added columns of "2.5cm" each the total is 5, written as "5cm".
            for (int j = 0; j < Tablixs.Count; j++)//遍历节点
            {
                XmlNode tablix = Tablixs[j];
                for (int k = 1; k < tablix.ChildNodes.Count; k++)
                {
                    string tablixwidth = tablix.ChildNodes[k].InnerText;
                    if (!string.IsNullOrEmpty(tablixwidth))
                        PaperWidth += Convert.ToDouble(tablixwidth.Replace("cm", ""));
                }
            }

            XmlNodeList XmlNews_Temp = xmlDoc.GetElementsByTagName("Textbox");//寻找指定节点，节点的名字是标签名
            foreach (XmlNode XMLN in XmlNews_Temp)
            {
                // Only the textbox named Textbox11 is resized, through its sixth child node, so
                // the template must keep that child order.
                if (XMLN.Attributes["Name"].Value == "Textbox11" && XMLN.ChildNodes[5] != null)
                {
                    XMLN.ChildNodes[5].InnerText = PaperWidth + "cm";
                }
            }

            XmlNodeList TablixColumnHierarchys = xmlDoc.GetElementsByTagName("TablixColumnHierarchy");
            // Item(0).FirstChild.FirstChild is the first TablixMember of the column hierarchy, the
            // template column that every added column was cloned from.
            XmlNode TablixColumnHierarchy = TablixColumnHierarchys.Item(0).FirstChild.FirstChild;
            // New elements take the document's namespace; without it they would be written with an
            // empty namespace.
            XmlElement Visibility = xmlDoc.CreateElement("Visibility", xmlDoc.DocumentElement.NamespaceURI);
            TablixColumnHierarchy.AppendChild(Visibility);
            XmlElement Hidden = xmlDoc.CreateElement("Hidden", xmlDoc.DocumentElement.NamespaceURI);
            TablixColumnHierarchy.FirstChild.AppendChild(Hidden);
            // Sets the text of the newly appended Hidden element to true, inside the Visibility
            // element that the member's first child is expected to be.
            TablixColumnHierarchy.FirstChild.FirstChild.InnerText = "true";

            XmlNodeList TablixRowHierarchys = xmlDoc.GetElementsByTagName("TablixRowHierarchy");
            // FixedData and RepeatOnNewPage on the first row member keep the header row in view
            // while scrolling and repeat it on each page.
            XmlElement FixedData = xmlDoc.CreateElement("FixedData", xmlDoc.DocumentElement.NamespaceURI);
            FixedData.InnerText = "true";
            TablixRowHierarchys.Item(0).FirstChild.FirstChild.AppendChild(FixedData);

            FixedData = xmlDoc.CreateElement("RepeatOnNewPage", xmlDoc.DocumentElement.NamespaceURI);
            FixedData.InnerText = "true";
            TablixRowHierarchys.Item(0).FirstChild.FirstChild.AppendChild(FixedData);

            return xmlDoc;
        }

        /// <summary>
        /// 在XmlDocument对象中创建新的字段、表头和内容列
        /// </summary>
        /// <param name="colName">列名</param>
        /// <param name="colTitle">列标题</param>
        private void SetRdlcColumn(XmlDocument xmlDoc, string colName, string colTitle)
        {
            #region 设置列

            // Each call clones the first Field and appends the copy, so the template field stays
            // and one field is added per column.
            XmlNodeList Fieldss = xmlDoc.GetElementsByTagName("Fields");//获取所有节点集合
            XmlNode Fields = Fieldss.Item(0).FirstChild.CloneNode(true);//获取指定节点，CloneNode函数创建对象属性的副本，使用true表示包括所有后代
            Fields.Attributes["Name"].Value = colName;//XmlNode.Attributes 获取此节点的特性，Name:XmlAttribute类的一个属性
            Fields.FirstChild.InnerText = colName;
            Fieldss.Item(0).AppendChild(Fields);

            XmlNodeList TablixColumnss = xmlDoc.GetElementsByTagName("TablixColumns");//获取所有节点集合

            XmlNode TablixColumns = TablixColumnss.Item(0).FirstChild;
            // The added column copies the first column's width, which is what ModifyRdlc later
            // adds into the page width.
            XmlNode TablixColumn = TablixColumns.CloneNode(true);//进行复制
            TablixColumnss.Item(0).AppendChild(TablixColumn);

            XmlNodeList TablixColumnHierarchys = xmlDoc.GetElementsByTagName("TablixColumnHierarchy");//获取所有节点集合

            XmlNode TablixColumnHierarchy = TablixColumnHierarchys.Item(0).FirstChild.FirstChild;
            XmlNode TablixColumnHierarchy2 = TablixColumnHierarchy.CloneNode(true);
            TablixColumnHierarchys.Item(0).FirstChild.AppendChild(TablixColumnHierarchy2);
            #endregion


            #region  设置表头

            XmlNodeList TablixRowss = xmlDoc.GetElementsByTagName("TablixRows");//获取所有节点集合
            // Node positions are fixed: the first TablixRow's second child holds its cells, and
            // each cell's first child holds the Textbox.
            XmlNode TablixRows1 = TablixRowss.Item(0).FirstChild.ChildNodes[1];//基本节点集合
            XmlNode TablixRow = TablixRows1.FirstChild;//基本节点中的标题集合
            XmlNode TablixRow1 = TablixRow.CloneNode(true);//进行复制

            XmlNode TablixCell = TablixRow1.FirstChild.ChildNodes[0];//获取一行中不同列的属性
            // The "T" suffix keeps the header textbox name apart from the detail textbox, which
            // uses the bare column name.
            TablixCell.Attributes["Name"].Value = colName + "T";//为每一个标题添加同的列名
            XmlNode Paragraphs = TablixCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            // Walks Paragraph, TextRuns, TextRun to the Value node and puts the caption there.
            Paragraphs.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = colTitle;//设置标题文本
            var Textboxname = TablixCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName + "T";
            TablixRows1.AppendChild(TablixRow1);

            #endregion

            #region 设置ReportMainTablix页面内容

            XmlNodeList ReportMainTablixs = xmlDoc.GetElementsByTagName("TablixRows");//获取所有节点集合
            // The second TablixRow is the detail row; its cells are cloned the same way as the
            // header cells.
            XmlNode ReportMainTablix = ReportMainTablixs.Item(0).ChildNodes[1].ChildNodes[1];
            XmlNode child = ReportMainTablix.FirstChild ;//基本节点
            XmlNode child1 = child.CloneNode(true);//进行复制

            XmlNode Textboxs = child1.FirstChild.ChildNodes[0];
            Textboxs.Attributes["Name"].Value = colName;
            XmlNode Paragraph = Textboxs.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            // Binds the cell to the renamed column, e.g. "=Fields!qwer.Value".
            Paragraph.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = string.Format("=Fields!{0}.Value", colName);//绑定字段值
            var Textname = Textboxs.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName;
            ReportMainTablix.AppendChild(child1);
            #endregion

        }

        /// <summary>
        /// 获取把XmlDocument对象转成Stream形式
        /// </summary>
        /// <param name="xmlDoc"></param>
        private Stream GetRdlcStream(XmlDocument xmlDoc)
        {
            // The caller owns the stream; Load disposes it through its using block.
            Stream stream = new MemoryStream();
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(XmlDocument));
            serializer.Serialize(stream, xmlDoc);
            // Rewinds to the start so LoadReportDefinition reads the whole document.
            stream.Position = 0;
            return stream;
        }
        /// <summary>
        /// 生成不重复的随机字母组合
        /// </summary>
        /// <param name="codeCount"></param>
        /// <returns></returns>
        private string GetColName(int codeCount)
        {
            // Yields codeCount letters where no letter repeats the one right before it: "abab" is
            // possible, "aabc" is not.
            string str = "a,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z";
            string[] strArr = str.Split(',');
            string RandomCode = "";
            int rep = -1;

            for (int i = 0; i < codeCount; i++)
            {
                int rand = colNameRand.Next(strArr.Length);//随机获取strArr中的索引
                while (rep == rand)//rep只是用于暂时存储的参数
                {
                    rand = colNameRand.Next(strArr.Length);
                }
                rep = rand;
                RandomCode += strArr[rand];
            }
            // On a clash with an earlier name the method calls itself again until it finds a new
            // one; with four letters there are 26·25·25·25 = 406,250 possible names.
            if (randNameLsit.Where(w => w == RandomCode).Count() > 0)
            {
                RandomCode = GetColName(codeCount);//递归，如果存在相同就重新获取列名
            }
            randNameLsit.Add(RandomCode);
            return RandomCode;
        }

        /// <summary>
        /// Names handed out so far, kept for the life of the form so columns never share a name.
        /// </summary>
        List<string> randNameLsit = new List<string>();//已生成的列名
        private readonly Random colNameRand = new Random();

        /// <summary>
        /// Looks up the word code mapped to the control name and returns its translation; msg is
        /// passed on as the fallback text.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
            string code = Reports.Common.Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault();
            return Reports.Common.Mtd.GetWordByCode(code, msg);
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; it also wires the Load handler that builds the report.
        /// </summary>
        private void InitializeComponent()
        {
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.SuspendLayout();
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.ServerReport.BearerToken = null;
            this.reportViewer1.Size = new System.Drawing.Size(858, 558);
            this.reportViewer1.TabIndex = 0;
            // 
            // frm_Rpt_RdlcMaterialConsumptionExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 558);
            this.Controls.Add(this.reportViewer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Rpt_RdlcMaterialConsumptionExport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "原料耗用查询";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frm_Rpt_RdlcMaterialConsumptionExport_Load);
            this.ResumeLayout(false);
        }
    }
}
