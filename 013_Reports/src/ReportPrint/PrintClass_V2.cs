/*
 * Draws a DataGridView onto one printed page and shows the page in a modal preview dialog. The
 * page holds up to three centred title lines, then a ruled grid with the header texts and every
 * row. The constructor wires the page handler and stores the paper size. print() applies that size
 * and opens the preview, whose Load handler maximizes the window and hooks the toolbar's first
 * button. The page handler reads the grid, fonts and title fields only when the preview renders,
 * so callers can change them after construction and before print().
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Reports.ReportPrint
{
    public class PrintClass_V2
    {
        /// <summary>
        /// Read only at render time, so rows and column widths are taken as they are when the
        /// preview draws the page.
        /// </summary>
        private DataGridView datagrid;
        private PrintDocument printdocument;
        private PrintPreviewDialog printpreviewdialog;
        public string title = "";
        /// <summary>
        /// Second centred line; it is public so callers can replace it before print().
        /// </summary>
        public string title2 = "工单号：WO1606270001 批次：3 配方号：F001 配方名称：配方1";
        public string title3 = "列印时间：";
        private int titlesize = 5;
        private int contentFontSize = 5;

        public int x = 0;
        /// <summary>
        /// The constructor replaces these defaults with its paper size, and each render replaces
        /// them again with the real page bounds; the unit is hundredths of an inch, which is what
        /// PaperSize and the print Graphics use.
        /// </summary>
        public int PrintPageHeight = 304;

        public int PrintPageWidth = 152;

        private string PaperName = "";

        /// <summary>
        /// The title lines use titlefont, titlefont2 and titlefont3 in that order, and every grid
        /// cell, the header row included, uses contentFont.
        /// </summary>
        public Font titlefont;
        public Font titlefont2;
        public Font titlefont3;
        public Font contentFont;
        public Brush brush = new SolidBrush(Color.Black);
        public Font headerfont = new Font("arial", 5, FontStyle.Bold);

        public Color LineColor = Color.Black;

        public bool PageAspect = false;

        public bool UseLabelPrinter = true;

        /// <summary>
        /// PaperWidth and PaperHeight become the PaperSize that print() applies, in hundredths of
        /// an inch; pPaperName only labels that size.
        /// </summary>
        public PrintClass_V2(DataGridView datagrid, string pTitle, int titleFontSize, int contentFontSize, bool lendscape, bool pUserLabelPrinter, string pPaperName, int PaperWidth, int PaperHeight)
        {
            this.title = pTitle;
            this.titlesize = titleFontSize;
            this.contentFontSize = contentFontSize;
            this.titlefont = new Font("arial", titleFontSize, FontStyle.Bold);
            this.titlefont2 = new Font("arial", titleFontSize, FontStyle.Bold);
            this.titlefont3 = new Font("arial", titleFontSize, FontStyle.Regular);
            this.contentFont = new Font("arial", contentFontSize, FontStyle.Regular);
            this.datagrid = datagrid;
            this.printdocument = new PrintDocument();
            this.printpreviewdialog = new PrintPreviewDialog();
            this.printpreviewdialog.Document = this.printdocument;
            this.printpreviewdialog.FormBorderStyle = FormBorderStyle.Fixed3D;
            if (!pUserLabelPrinter)
            {
                if (lendscape)
                {
                    this.printdocument.DefaultPageSettings.Landscape = lendscape;
                }
                else
                {
                    this.printdocument.DefaultPageSettings.Landscape = lendscape;
                }
            }
            printdocument.PrintPage += printdocument_printpage;

            PrintPageWidth = PaperWidth;
            PrintPageHeight = PaperHeight;
            this.UseLabelPrinter = pUserLabelPrinter;
            this.PaperName = pPaperName;

        }

        /// <summary>
        /// Lays the page out top-down, with b as the running y and a as the x of the next item.
        /// </summary>
        private void printdocument_printpage(object sender, PrintPageEventArgs e)
        {
            // Taken from the page the printer reports, so centring and column scaling follow the
            // actual paper rather than the constructor values.
            PrintPageWidth = e.PageBounds.Width;
            PrintPageHeight = e.PageBounds.Height;

            int a = 0, b = 0, c = 0, d = 2;
            int width = (int)e.Graphics.MeasureString(title, titlefont).Width;

            //原始标题

            c += (int)e.Graphics.MeasureString(title, titlefont).Height;
            int titleheight = (int)e.Graphics.MeasureString(title, titlefont).Height;


            // Centres the line: a 60-wide title on a 152-wide page gives a = 46.
            a = (PrintPageWidth - width) / 2;
            e.Graphics.DrawString(title, titlefont, brush, a, b);
            b += titleheight;

            // d puts a 2-unit gap between title lines.
            b += d;
            width = (int)e.Graphics.MeasureString(title2, titlefont2).Width;
            int title2Height = (int)e.Graphics.MeasureString(title2, titlefont2).Height;
            c += (int)e.Graphics.MeasureString(title2, titlefont2).Height + d;
            a = (PrintPageWidth - width) / 2;
            e.Graphics.DrawString(title2, titlefont2, brush, a, b);
            b += title2Height;

            b += d;
            width = (int)e.Graphics.MeasureString(title3, titlefont3).Width;
            c += (int)e.Graphics.MeasureString(title3, titlefont3).Height + d;
            a = (PrintPageWidth - width) / 2;
            e.Graphics.DrawString(title3, titlefont3, brush, a, b);

            //打印表格
            int width1 = 0, s = 0, r = 1, w = 0;
            int rowsCount = datagrid.Rows.Count + 1, columnsCount = datagrid.Columns.Count, bh = 5;
            string m = "";
            // width1 adds up only columns wider than zero, so zero-width columns take no print
            // space and every loop below skips them.
            for (int i = 0; i < datagrid.Columns.Count; i++)
            {
                if (datagrid.Columns[i].Width > 0)
                {
                    width1 += datagrid.Columns[i].Width + s;
                }
            }
            // The grid starts 15 units (bh plus 10) below the point where the third title is
            // drawn.
            b += bh + 10;
            m = "";
            a = bh;
            int maxAps = a;
            int maxaph = b;
            // Every row, the header included, is one text line high plus r above and below it; the
            // sample string only supplies the font's line height.
            int restheight = (int)e.Graphics.MeasureString("任意文字", contentFont).Height;
            // maxhs is the grid's bottom edge; rowsCount counts the header row, so 10 rows with a
            // 15-unit line reach 11 × 17 = 187 below the grid top.
            int maxhs = b + (rowsCount) * (r * 2 + restheight);
            drawline(new Point(a, b), new Point(a, maxhs), e.Graphics, 0);

            w = 0;
            for (int i = 0; i < datagrid.Columns.Count; i++)
            {
                if (datagrid.Columns[i].Width > 0)
                {
                    // Each column gets its share of the page width minus a 5-unit margin on each
                    // side; columns of 100 and 50 on a 152 page get 94 and 47 after truncation, so
                    // the right edge lands at 146.
                    w = (int)((double)datagrid.Columns[i].Width / width1 * (PrintPageWidth - bh * 2));
                    a += w + s;
                    drawline(new Point(a, b), new Point(a, maxhs), e.Graphics, 0);
                }
            }

            //打印行的边框
            b = maxaph;
            // rowsCount + 1 horizontal rules close the header and each data row, and each runs to
            // a, the x of the last vertical rule.
            for (int j = 0; j < rowsCount + 1; j++)
            {
                b = maxaph + j * (r * 2 + restheight);
                drawline(new Point(maxAps, b), new Point(a, b), e.Graphics, 0);
            }

            //打印列名
            a = maxAps + s;
            // Text sits r below each rule, inside its cell.
            b = maxaph + r;
            for (int j = 0; j < columnsCount; j++)
            {
                int nn = datagrid.Columns[j].Width;
                w = (int)((double)datagrid.Columns[j].Width / width1 * (PrintPageWidth - bh * 2));
                if (nn > 0)
                {
                    m = datagrid.Columns[j].HeaderText;
                    e.Graphics.DrawString(m, contentFont, brush, a, b);
                    a += w + s;
                }
            }

            #region 打印明细
            // rowsCount - 1 equals Rows.Count, so this walks every grid row; b moves down one row
            // height before each row, which puts row 0 under the header.
            for (int i = 0; i < rowsCount - 1; i++)
            {
                a = maxAps + s;
                b = b + r + restheight + r;

                for (int j = 0; j < columnsCount; j++)
                {
                    if (datagrid.Columns[j].Width > 0)
                    {
                        // A cell whose Value is null prints as an empty string.
                        m = System.Convert.ToString(datagrid.Rows[i].Cells[j].Value);
                        e.Graphics.DrawString(m, contentFont, brush, a, b);
                        int gg = datagrid.Columns[j].Width;
                        w = (int)((double)datagrid.Columns[j].Width / width1 * (PrintPageWidth - bh * 2));
                        a += w + s;
                    }
                }
            }
            #endregion

            // Every row goes on this single page, so rows that fall below the page edge are cut
            // off and not continued.
            e.HasMorePages = false;
        }

        /// <summary>
        /// An n of 1 draws a 2-unit rule; any other value draws a 1-unit rule.
        /// </summary>
        private void drawline(Point sp, Point ep, Graphics gp, int n)
        {
            int thickness = 1;
            if (n == 1)
                thickness = 2;
            using (Pen p = new Pen(LineColor, thickness))
            {
                gp.DrawLine(p, sp, ep);
            }
        }
        private void drawrectangle(Brush ColorB, Point P1, Point P2, Graphics gp)
        {
            gp.FillRectangle(ColorB, P1.X, P1.Y, P2.X, P2.Y);

        }

        /// <summary>
        /// Builds a fresh PageSettings and assigns it as DefaultPageSettings, so only the custom
        /// paper size carries into the preview; any exception from the dialog is rethrown with a
        /// "printer error." prefix.
        /// </summary>
        public void print()
        {
            PageSettings pageSetting = new PageSettings();
            pageSetting.PaperSize = new PaperSize(PaperName, PrintPageWidth, PrintPageHeight);
            this.printdocument.DefaultPageSettings = pageSetting;
            try
            {
                // Attached before ShowDialog so the handler runs when the preview form first
                // loads.
                printpreviewdialog.Load += new System.EventHandler(this.printpreviewdialog_Load);
                printpreviewdialog.ShowDialog();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("printer error." + ex.Message);
            }
        }

        /// <summary>
        /// Searches the preview's controls, nested ones included, for a ToolStrip named toolStrip1
        /// and hooks its first item; the null and type checks skip this step when no such toolbar
        /// exists.
        /// </summary>
        private void printpreviewdialog_Load(object sender, System.EventArgs e)
        {
            //在打印预览形式指定的工具栏中添加打印按钮的响应事件
            System.Windows.Forms.Control[] ctrls = printpreviewdialog.Controls.Find("toolStrip1", true);
            if (ctrls != null && ctrls.Length > 0)
            {
                System.Windows.Forms.ToolStrip toolStrip = ctrls[0] as System.Windows.Forms.ToolStrip;
                if (toolStrip != null)
                {
                    toolStrip.Items[0].Click += new System.EventHandler(dothis);
                }
            }

            // sender is the preview form itself, which is centred and maximized.
            System.Windows.Forms.Form form = sender as System.Windows.Forms.Form;
            if (form != null)
            {
                form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                form.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            }
        }

        private void dothis(object sender, System.EventArgs e)
        {
        }
    }
}
