/*
 * Prints labels from a pass or fail template in the application's label folder. The constructor
 * checks that both templates exist and keeps the caller's variable list. Each Print call starts
 * its own LabelManager2 application, fills the template's form variables, prints and then closes
 * that application.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Reports.BarcodePrint
{
    public class CSLabelPrintHelper
    {
        private List<CSLabelVariables> ltLabelVariables = new List<CSLabelVariables>();
        private string Path1 = System.AppDomain.CurrentDomain.BaseDirectory + "label\\aws_ok.lab";
        private string Path2 = System.AppDomain.CurrentDomain.BaseDirectory + "label\\aws_ng.lab";
        public CSLabelPrintHelper(List<CSLabelVariables> _ltLabelVariables)
        {
            try
            {
                // The pass template is checked before the fail template, so when both are missing
                // only the pass template is reported.
                if(!File.Exists(Path1))
                {
                    throw new Exception("Label file named aws_ok does not exist");
                }
                else if (!File.Exists(Path2))
                {
                    throw new Exception("Label file named aws_ng does not exist");
                }
                ltLabelVariables = _ltLabelVariables;
            }
            catch
            {
                throw;
            }
        }

        public void Print(bool IsOkBatch=true,int PrintQty=1)
        {
            LabelManager2.ApplicationClass lbApp = new LabelManager2.ApplicationClass();
            try
            {   
                // When IsOkBatch is true the pass template is opened; when it is false the fail
                // template is opened.
                lbApp.Documents.Open(IsOkBatch? Path1:Path2, false);
                var doc = lbApp.ActiveDocument;
                var lst = new List<string>();                
                foreach (var item in ltLabelVariables)
                {                    
                    // A missing variable is recorded as "Title[Code]" and the loop carries on, so
                    // one exception can name every absent variable together.
                    if (doc.Variables.FormVariables.Item(item.VarCode)==null)
                    {
                        lst.Add(item.VarTitle + "[" + item.VarCode + "]");
                    }
                    else
                    {
                        doc.Variables.FormVariables.Item(item.VarCode).Value = item.VarValue;
                    }
                }
                // If any variable is missing, nothing prints. For example, two absent codes give
                // "...variables:Lot[LOT],Qty[QTY]".
                if (lst.Count>0)
                {
                    throw new Exception("Print failure. Lack of these variables:" + string.Join(",", lst));
                } 
                doc.PrintDocument(PrintQty);
                doc.FormFeed();
            }
            catch
            {
                throw;
            }
            finally
            {
                // This runs on both success and failure, so the application started above is
                // always closed.
                lbApp.Quit();
            }
        }

    }

    /// <summary>
    /// VarCode names the template's form variable, VarValue is written into it, and VarTitle is
    /// used only in the missing-variable message.
    /// </summary>
    public class CSLabelVariables
    {
        private string _VarCode;

        public string VarCode
        {
            get { return _VarCode; }
            set { _VarCode = value; }
        }
        private string _VarTitle;

        public string VarTitle
        {
            get { return _VarTitle; }
            set { _VarTitle = value; }
        }
        private string _VarValue;

        public string VarValue
        {
            get { return _VarValue; }
            set { _VarValue = value; }
        }
        public CSLabelVariables(string _varcode,string _vartitle,string _varvalue)
        {
            _VarCode = _varcode;
            _VarTitle = _vartitle;
            _VarValue = _varvalue;
        }

    }
}
