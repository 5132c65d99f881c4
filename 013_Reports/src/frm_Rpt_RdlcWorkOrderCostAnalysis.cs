/*
 * Shows work order material statistics in a ReportViewer by building the report definition at load
 * time. ModifyRdlc loads WorkOrderCostAnalysis.rdlc and walks every column of the data table
 * except WorkOrderNo. It renames each one to a random letter name and clones a matching field,
 * tablix column, header cell and detail cell into the template, with the caption as header text.
 * The edited XML is then streamed into the viewer and bound to the same table, whose column names
 * now match the added fields.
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
    public partial class frm_Rpt_RdlcWorkOrderCostAnalysis : Form
    {

        //**工单用料统计
        DataTable dtOrderCost = null;
        Dictionary<string, string> colNames = new Dictionary<string, string>();
        Dictionary<string, string> colTitle = new Dictionary<string, string>();
        /// <summary>
        /// Every name GetColName has issued, so renamed columns never share a name.
        /// </summary>
        List<string> randNameLsit = new List<string>();
        /// <summary>
        /// One generator shared by every GetColName call on this form.
        /// </summary>
        private readonly Random colNameRand = new Random();
        public frm_Rpt_RdlcWorkOrderCostAnalysis()
        {
            InitializeComponent();
        }
        public frm_Rpt_RdlcWorkOrderCostAnalysis(DataTable pDtOrderCost)
        {
            InitializeComponent();
            // Load renames this table's columns on the same object, so the caller's table changes
            // too.
            dtOrderCost = pDtOrderCost;
        }

        private void frm_Rpt_RdlcWorkOrderCostAnalysis_Load(object sender, EventArgs e)
        {

            this.Text = GetLangName("frm_Rpt_WorkOrderCostAnalysis", "工单用料统计");
            string dateStr = DateTime.Now.ToString("yyMMddHHmmss");

            // Must run before the data source is added, since it renames the table's columns to
            // the field names it writes into the report.
            XmlDocument XmlDoc = ModifyRdlc(dtOrderCost);
            using (Stream stream = this.GetRdlcStream(XmlDoc))
            {

                // The 12-digit yyMMddHHmmss suffix gives each run its own report name, used for
                // exported files.
                this.reportViewer1.LocalReport.DisplayName = this.Text + dateStr;

                this.reportViewer1.LocalReport.LoadReportDefinition(stream);
                this.reportViewer1.LocalReport.DataSources.Clear();
                // The name must match the dataset declared in WorkOrderCostAnalysis.rdlc.
                this.reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("WOCostAnalysisE", dtOrderCost));
                this.reportViewer1.Messages = new ReportViewMessageClass();
                this.reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);
                this.reportViewer1.ZoomMode = ZoomMode.Percent;
                this.reportViewer1.ZoomPercent = 100;
                // Only the title is a parameter; header texts come from the column captions.
                ReportParameter[] rp = new ReportParameter[1];
                ReportParameter titleRP = new ReportParameter("PTitle", this.Text);
                rp[0] = titleRP;
                this.reportViewer1.LocalReport.SetParameters(rp);
                this.reportViewer1.RefreshReport();
            }
        }

        private XmlDocument ModifyRdlc(DataTable dt)
        {
            //生成报表
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Mtd.AssemblyDirectory + "/Reports/WorkOrderCostAnalysis.rdlc");


            // Each column except WorkOrderNo becomes a report column, in table order; WorkOrderNo
            // keeps its name.
            foreach (DataColumn item in dt.Columns)
            {
                if (item.ColumnName == "WorkOrderNo")
                    continue;

                // Caption is read before the rename because a DataColumn with no explicit caption
                // reports its ColumnName, which would then be the random name.
                string title = item.Caption;
                item.ColumnName = this.GetColName(4);
                string name = item.ColumnName;
                SetRdlcColumn(xmlDoc, name, title);
            }

            // Total of all TablixColumn widths after cloning. For example, template columns of 3cm
            // and 2cm plus three clones of the first give 3 + 2 + 3 + 3 + 3 = 14.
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
                // The sixth child of the textbox named Textbox11 gets that total with cm appended.
                if (item.Attributes["Name"].Value == "Textbox11" && item.ChildNodes[5] != null)
                {
                    item.ChildNodes[5].InnerText = (tParent) + "cm";
                }
            }


            //设置固定表头
            XmlNodeList tablixRowHierarchvs = xmlDoc.GetElementsByTagName("TablixRowHierarchy");
            // The first TablixMember of the row hierarchy stays in view while scrolling and
            // repeats on each printed page.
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
        /// Adds one column by cloning and appending the first Field, TablixColumn, column-hierarchy
        /// TablixMember, header cell (textbox colName+T, showing the caption) and detail cell
        /// (bound to Fields!colName.Value). All five go in together so the column and cell counts
        /// stay equal.
        /// </summary>
        private void SetRdlcColumn(XmlDocument xmlDoc, string colName, string colTitle)
        {
            //修改报表数据
            XmlNodeList fieldss = xmlDoc.GetElementsByTagName("Fields");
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
            // Header cells are the second child of the first TablixRow.
            XmlNode tableRowsXmlNode = tableRowsXmlNodeList.Item(0).FirstChild.ChildNodes[1];
            XmlNode tableRowsXmlRow = tableRowsXmlNode.FirstChild;
            XmlNode tableRowsHeaderXmlRow = tableRowsXmlRow.CloneNode(true);
            XmlNode tableRowsHeaderXmlCell = tableRowsHeaderXmlRow.FirstChild.ChildNodes[0];
            tableRowsHeaderXmlCell.Attributes["Name"].Value = colName + "T";
            XmlNode tableRowsParagraphsNode = tableRowsHeaderXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();

            tableRowsParagraphsNode.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = colTitle;
            string rdName = tableRowsHeaderXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName + "T";
            tableRowsXmlNode.AppendChild(tableRowsHeaderXmlRow);

            //设置 Detail 数据
            XmlNodeList tableRowsDetailXmlNodeList = xmlDoc.GetElementsByTagName("TablixRows");
            // Detail cells are the second child of the second TablixRow.
            XmlNode tableRowsDetailXmlNode = tableRowsDetailXmlNodeList.Item(0).ChildNodes[1].ChildNodes[1];
            XmlNode tableRowsDetailXmlRow = tableRowsDetailXmlNode.FirstChild;
            XmlNode tableRowsDetailXmlRowClone = tableRowsDetailXmlRow.CloneNode(true);
            XmlNode tableRowsDetailXmlCell = tableRowsDetailXmlRowClone.FirstChild.ChildNodes[0];
            tableRowsDetailXmlCell.Attributes["Name"].Value = colName;
            XmlNode tableRowsDetailParagraphsNode = tableRowsDetailXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "Paragraphs").FirstOrDefault();
            tableRowsDetailParagraphsNode.FirstChild.FirstChild.FirstChild.FirstChild.InnerText = "=Fields!" + colName + ".Value";



            rdName = tableRowsDetailXmlCell.ChildNodes.Cast<XmlNode>().Where(item => item.Name == "rd:DefaultName").FirstOrDefault().InnerText = colName;
            tableRowsDetailXmlNode.AppendChild(tableRowsDetailXmlRowClone);
        }

        /// <summary>
        /// Writes the document into memory and rewinds to 0 for LoadReportDefinition; the caller
        /// disposes it.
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
        /// Builds codeCount lowercase letters, each different from the one before it. For example,
        /// "abca" is possible but "abbc" is not.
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
                while (temp == t)
                {
                    t = colNameRand.Next(allCharArray.Length);
                }
                temp = t;
                RandomCode += allCharArray[t];
            }

            // A name already issued triggers a new recursive draw.
            if (randNameLsit.Where(w => w == RandomCode).Count() > 0)
            {
                RandomCode = GetColName(codeCount);
            }

            randNameLsit.Add(RandomCode);

            return RandomCode;
        }

        /// <summary>
        /// Looks up the WordCode mapped to controlName, or null when no mapping matches, and hands
        /// it with the default text msg to Mtd.GetWordByCode.
        /// </summary>
        private string GetLangName(string controlName, string msg)
        {
            var WordCode = Mtd.listWordLangMapping.Where(w => w.ControlName == controlName).Select(s => s.WordCode).FirstOrDefault();
            return Mtd.GetWordByCode(WordCode, msg);
        }
    }
}
