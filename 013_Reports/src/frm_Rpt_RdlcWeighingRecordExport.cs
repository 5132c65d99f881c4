/*
 * Shows weighing records in a ReportViewer by building the report definition at load time. Load
 * first rewrites each row's EPN cell into a list of column captions. It then gives every non-fixed
 * data column a random letter name, recording original name to new name in colNames and original
 * name to caption in colTitle. ModifyRdlc then loads WeighingRecord.rdlc and, through
 * SetRdlcColumn, clones one report column per material in dtColumn plus a Total column. The edited
 * XML reaches the viewer through a memory stream. ModifyRdlc reads both dictionaries, so the
 * renaming loop must finish before it is called.
 */
using Microsoft.Reporting.WinForms;
using Reports.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Reports
{
    public partial class frm_Rpt_RdlcWeighingRecordExport : Form
    {
        //称量记录
         DataTable dtColumn = null;
         /// <summary>
         /// Record rows bound to the report; Load edits EPN, WeighTime and column names on this
         /// same table object, so the caller's table changes too.
         /// </summary>
         DataTable dtWeighing = null;
         /// <summary>
         /// Original column name to random name; the first five columns and Total never get an
         /// entry.
         /// </summary>
         Dictionary<string, string> colNames = new Dictionary<string, string>();
         /// <summary>
         /// Every original column name, fixed ones included, to its caption; ModifyRdlc uses the
         /// caption as header text.
         /// </summary>
         Dictionary<string, string> colTitle = new Dictionary<string, string>();
         /// <summary>
         /// Every name GetColName has issued, so no two renamed columns share a field name.
         /// </summary>
         List<string> randNameLsit = new List<string>();
        /// <summary>
        /// One generator shared by every GetColName call on this form.
        /// </summary>
        private readonly Random colNameRand = new Random();

        public frm_Rpt_RdlcWeighingRecordExport()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Load reads both tables, so this is the constructor that supplies them.
        /// </summary>
        public frm_Rpt_RdlcWeighingRecordExport(DataTable pDtWeighing, DataTable pDtColumn)
        {
            InitializeComponent();
            dtWeighing = pDtWeighing;
            dtColumn = pDtColumn;
        }

        private void frm_Rpt_RdlcWeighingRecordExport_Load(object sender, EventArgs e)
        {
            this.Text = GetLangName("frm_Rpt_WeighingRecord", "称量记录查询");
            string dateStr = DateTime.Now.ToString("yyMMddHHmmss");




            // Rewrites EPN as a leading space plus the captions of the column EPN names and every
            // column after it, each followed by a comma. For example, columns M2 (caption Salt)
            // and Total (caption Sum) with EPN "M2" give " Salt,Sum,". The report colours a cell
            // red when IndexOf(caption) > 0, and the leading space keeps even the first caption at
            // index 1 or more. This runs before renaming, so EPN is matched against original
            // names.
            for (int i = 0; i < dtWeighing.Rows.Count; i++)
            {
                if (dtWeighing.Rows[i]["EPN"] != null && !string.IsNullOrWhiteSpace(dtWeighing.Rows[i]["EPN"].ToString()))
                {
                    // If no column has the name held in EPN, num stays 0 and the captions of all
                    // columns are listed.
                    int num = 0;
                    for (int j = 0; j < dtWeighing.Columns.Count; j++)
                    {
                        if (dtWeighing.Columns[j].ColumnName == dtWeighing.Rows[i]["EPN"].ToString())
                        {
                            num = j;
                            break;
                        }
                    }
                    string name = " ";
                    for (int j = num; j < dtWeighing.Columns.Count; j++)
                    {
                        name += dtWeighing.Columns[j].Caption + ",";
                    }
                    dtWeighing.Rows[i]["EPN"] = name;
                }
              


            }

            //给计量单位列名改名
            for (int i = 0; i < dtWeighing.Columns.Count; i++)
            {
                //记录之前的columnName和ColumnName
                this.colTitle.Add(dtWeighing.Columns[i].ColumnName, dtWeighing.Columns[i].Caption);
                //重新生成新的Name,不使用界面DataGridView的name,因为当Name为“1a2b”时，rdlc中通过列名换为“=Field!名称.value”取值失败;
                //除去固定列、合计列,都要修改列名
                if (i < 5 || dtWeighing.Columns[i].ColumnName == "Total")
                {
                    // Total keeps its name because ModifyRdlc adds it to the report under that
                    // literal field name.
                    continue;
                }
                // Four letters, no letter equal to the one before it, unique within this form.
                string newColumnName = GetColName(4);
                this.colNames.Add(dtWeighing.Columns[i].ColumnName, newColumnName);
                dtWeighing.Columns[i].ColumnName = newColumnName;
            }

            if (dtWeighing.Columns.Contains("WeighTime"))
            {
                for (int i = 0; i < dtWeighing.Rows.Count; i++)
                {
                    DataRow dr = dtWeighing.Rows[i];
                    // Each non-empty WeighTime becomes text cut to minutes (yyyy-MM-dd HH:mm).
                    // Convert.ToDateTime throws on text it cannot parse.
                    if (!dr.IsNull("WeighTime") & !string.IsNullOrEmpty(dr["WeighTime"].ToString()))
                        dr["WeighTime"] =( Convert.ToDateTime(dr["WeighTime"])).ToString("yyyy-MM-dd HH:mm");
                }
            }

            // dtColumn decides which columns the report gets; its MaterialNo values must equal
            // original dtWeighing column names for the dictionary lookups to match.
            XmlDocument XmlDoc = ModifyRdlc(dtColumn);
            using (Stream stream = this.GetRdlcStream(XmlDoc))
            {

                // The 12-digit yyMMddHHmmss suffix gives each run its own report name, which
                // ReportViewer uses for exported files.
                this.reportViewer1.LocalReport.DisplayName = this.Text + dateStr;

                this.reportViewer1.LocalReport.LoadReportDefinition(stream);
                this.reportViewer1.LocalReport.DataSources.Clear();
                // The name must match the dataset in WeighingRecord.rdlc, and the table's current
                // column names must match the Field elements SetRdlcColumn added.
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WeighingRecord", dtWeighing));
                this.reportViewer1.Messages = new ReportViewMessageClass();
                this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                this.reportViewer1.ZoomMode = ZoomMode.Percent;
                this.reportViewer1.ZoomPercent = 100;
                // Five parameters: the window title and the localized header texts for work order,
                // formula, batch and weigh time.
                ReportParameter[] rp = new ReportParameter[5];
                ReportParameter titleRP = new ReportParameter("PTitle", this.Text);
                rp[0] = titleRP;
                titleRP = new ReportParameter("WorkOrderNo", GetLangName("WorkOrderNo", "工单编号"));
                rp[1] = titleRP; 
                titleRP = new ReportParameter("FormulaCode", GetLangName("FormulaCode", "配方编号"));
                rp[2] = titleRP; 
                titleRP = new ReportParameter("Batch", GetLangName("Batch", "批次"));
                rp[3] = titleRP;
                titleRP = new ReportParameter("WeighTime", GetLangName("WeighTime", "称量时间"));
                rp[4] = titleRP;
                 this.reportViewer1.LocalReport.SetParameters(rp);
                this.reportViewer1.RefreshReport();
            }

        }
        /// <summary>
        /// Takes the WordCode of the first mapping whose ControlName matches, or null when none
        /// does, and hands it with the default text msg to Mtd.GetWordByCode.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
            var WordCode = Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault();
            return Mtd.GetWordByCode(WordCode, msg);
        }
        /// <summary>
        /// Changes only the in-memory document; the template file is only read.
        /// </summary>
        private XmlDocument ModifyRdlc(DataTable dt)
        {
            //生成报表
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Mtd.AssemblyDirectory + "/Reports/WeighingRecord.rdlc");

            //修改报表字段
            foreach (DataRow item in dt.Rows)
            {
                //记录之前的rowName == 新生成的rowName
                if (item.IsNull("MaterialNo"))
                    continue;

                // MaterialNo is looked up as an original column name, giving the caption for the
                // header and the random name for the field.
                string title = this.colTitle.Where(w => w.Key == item["MaterialNo"].ToString()).FirstOrDefault().Value;
                string name = this.colNames.Where(w => w.Key == item["MaterialNo"].ToString()).FirstOrDefault().Value;
                SetRdlcColumn(xmlDoc, name, title);
            }
            // Added after all materials, so Total is the rightmost column.
            SetRdlcColumn(xmlDoc, "Total", GetLangName("Total", "合计"));

            // Sums every TablixColumn width after the clones are in. For example, template widths
            // of 2.5cm and 3cm plus two clones of the first give 2.5 + 3 + 2.5 + 2.5 = 10.5.
            double tParent = 0d;
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("TablixColumns");
            for (int i = 0; i < nodeList.Count; i++)
            {
                XmlNode node = nodeList[i];
                for (int j = 0; j < node.ChildNodes.Count; j++)
                {
                    string tWith = node.ChildNodes[j].InnerText;
                    if (!string.IsNullOrEmpty(tWith))
                        tParent += Convert.ToDouble(tWith.Replace("cm", ""));
                }
            }

            XmlNodeList nodeVs = xmlDoc.GetElementsByTagName("Textbox");
            foreach (XmlNode item in nodeVs)
            {
                // The sixth child of the textbox named Textbox7 gets the summed width with cm
                // appended, for example 10.5cm.
                if (item.Attributes["Name"].Value == "Textbox7" && item.ChildNodes[5] != null)
                {
                    item.ChildNodes[5].InnerText = (tParent) + "cm";
                }
            }
            //设置固定表头
            XmlNodeList tablixRowHierarchvs = xmlDoc.GetElementsByTagName("TablixRowHierarchy");
            // FixedData keeps the first TablixMember of the first row hierarchy in view while
            // scrolling. RepeatOnNewPage prints it again on each page.
            XmlElement fixedDataElement = xmlDoc.CreateElement("FixedData", xmlDoc.DocumentElement.NamespaceURI);
            fixedDataElement.InnerText = "true";
            tablixRowHierarchvs.Item(0).FirstChild.FirstChild.AppendChild(fixedDataElement);

            //设置标题重复显示
            XmlElement repeatElement = xmlDoc.CreateElement("RepeatOnNewPage", xmlDoc.DocumentElement.NamespaceURI);
            repeatElement.InnerText = "true";
            tablixRowHierarchvs.Item(0).FirstChild.FirstChild.AppendChild(repeatElement);
            return xmlDoc;
        }

        /// <summary>
        /// Adds one report column by cloning the first existing element at each level and appending
        /// the copy: a Field, a TablixColumn, a column-hierarchy TablixMember, a header cell and a
        /// detail cell. All five are added together because a tablix needs as many columns,
        /// hierarchy members and cells per row as each other.
        /// </summary>
        private void SetRdlcColumn(XmlDocument xmlDoc, string colName, string colTitle)
        {
            //修改报表数据
            XmlNodeList fieldss = xmlDoc.GetElementsByTagName("Fields");
            // The clone's Name and its first child (the data field) both become colName, so the
            // report reads the DataTable column of that name.
            XmlNode field = fieldss.Item(0).FirstChild.CloneNode(true);
            field.Attributes["Name"].Value = colName;
            field.FirstChild.InnerText = colName;
            fieldss.Item(0).AppendChild(field);

            //修改报表列
            XmlNodeList tableXmlNodeList = xmlDoc.GetElementsByTagName("TablixColumns");
            XmlNode tableXmlNode = tableXmlNodeList.Item(0).FirstChild;
            XmlNode tableNode = tableXmlNode.CloneNode(true);
            tableXmlNodeList.Item(0).AppendChild(tableNode);

            //修改报表列
            XmlNodeList tablixColumnHierarchyXmlNodeList = xmlDoc.GetElementsByTagName("TablixColumnHierarchy");
            XmlNode tablixMemberNode = tablixColumnHierarchyXmlNodeList.Item(0).FirstChild.FirstChild;
            XmlNode tablixMemberNodeClone = tablixMemberNode.CloneNode(true);
            tablixColumnHierarchyXmlNodeList.Item(0).FirstChild.AppendChild(tablixMemberNodeClone);

            //修改 TablixRows 节点和 Rectangle 节点内的TablixRows 节点
            //设置 Header 数据
            XmlNodeList tableRowsXmlNodeList = xmlDoc.GetElementsByTagName("TablixRows");
            // Header cells are the second child of the first TablixRow. The first cell is cloned
            // and its textbox is renamed colName plus T.
            XmlNode tableRowsXmlNode = tableRowsXmlNodeList.Item(0).FirstChild.ChildNodes[1];
            XmlNode tableRowsXmlRow = tableRowsXmlNode.FirstChild;
            XmlNode tableRowsHeaderXmlRow = tableRowsXmlRow.CloneNode(true);
            XmlNode tableRowsHeaderXmlCell = tableRowsHeaderXmlRow.FirstChild.ChildNodes[0];
            tableRowsHeaderXmlCell.Attributes["Name"].Value = colName + "T";
            XmlNode tableRowsParagraphsNode = tableRowsHeaderXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            // Four FirstChild steps go through Paragraph, TextRuns and TextRun to the Value, which
            // receives the caption.
            tableRowsParagraphsNode.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = colTitle;
            string rdName = tableRowsHeaderXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName + "T";
            tableRowsXmlNode.AppendChild(tableRowsHeaderXmlRow);

            //设置 Detail 数据
            XmlNodeList tableRowsDetailXmlNodeList = xmlDoc.GetElementsByTagName("TablixRows");
            // Detail cells are the second child of the second TablixRow. The first cell is cloned
            // and bound to Fields!colName.Value.
            XmlNode tableRowsDetailXmlNode = tableRowsDetailXmlNodeList.Item(0).ChildNodes[1].ChildNodes[1];
            XmlNode tableRowsDetailXmlRow = tableRowsDetailXmlNode.FirstChild;
            XmlNode tableRowsDetailXmlRowClone = tableRowsDetailXmlRow.CloneNode(true);
            XmlNode tableRowsDetailXmlCell = tableRowsDetailXmlRowClone.FirstChild.ChildNodes[0];
            tableRowsDetailXmlCell.Attributes["Name"].Value = colName;
            XmlNode tableRowsDetailParagraphsNode = tableRowsDetailXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            tableRowsDetailParagraphsNode.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = "=Fields!" + colName + ".Value";

            XmlElement colorElement = xmlDoc.CreateElement("Color", xmlDoc.DocumentElement.NamespaceURI);
            // The cell is red when this column's header caption, read from the colName+T textbox
            // named above, occurs in EPN at an index above 0. With EPN " Salt,Sum," the Salt and
            // Total columns are red and the others are black.
            colorElement.InnerText = "=IIf(Fields!EPN.Value.IndexOf(ReportItems!" + colName + "T.Value) > 0, \"Red\", \"Black\")";
            // The Color element is appended to the text run's second child.
            tableRowsDetailParagraphsNode.FirstChild.FirstChild.FirstChild.ChildNodes[1].AppendChild(colorElement);

            rdName = tableRowsDetailXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName;
            tableRowsDetailXmlNode.AppendChild(tableRowsDetailXmlRowClone);
        }

        /// <summary>
        /// Serializes the whole document into memory and resets Position to 0 so
        /// LoadReportDefinition reads from the start. The caller disposes the stream.
        /// </summary>
        private Stream GetRdlcStream(XmlDocument xmlDoc)
        {
            Stream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(typeof(XmlDocument));
            serializer.Serialize(stream, xmlDoc);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Builds codeCount lowercase letters, each different from the one before it. For 4 letters
        /// that gives 26·25·25·25 = 406,250 possible names: "abca" can occur, "abbc" cannot. Names
        /// are letters only, so each starts with a letter.
        /// </summary>
        private string GetColName(int codeCount)
        {
            string allChar = "a,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z";   //26
            string[] allCharArray = allChar.Split(',');
            string RandomCode = "";
            int temp = -1;
            for (int i = 0; i < codeCount; i++)
            {
                int t = colNameRand.Next(allCharArray.Length);
                // Redraws until the letter differs from the previous one; temp starts at -1, so
                // the first draw is never rejected.
                while (temp == t)
                {
                    t = colNameRand.Next(allCharArray.Length);
                }
                temp = t;
                RandomCode += allCharArray[t];
            }

            // A name already issued is replaced by a new recursive draw, which records its own
            // result before returning.
            if (randNameLsit.Where(w => w == RandomCode).Count() > 0)
            {
                RandomCode = GetColName(codeCount);
            }

            randNameLsit.Add(RandomCode);

            return RandomCode;
        }

    }
}
