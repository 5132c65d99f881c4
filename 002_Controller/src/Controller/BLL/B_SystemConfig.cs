/*
 * Copies default values from the system-parameter XML file into a grid. It selects the IOGroup
 * element whose Name equals the given group. For each child of that element, it writes the child's
 * IOValue into column 3 of the first row whose column 0 text equals the child's ClientHandle. A
 * missing file leaves the grid unchanged, and any exception is logged.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Common;
using FilesOperation;
using FrmTemp;
using Controller.Forms.Common;
namespace Controller.BLL
{
    public class B_SystemConfig
    {
        public void ReadXmlDefaultParameter(string IOGroup, DataGridView dgv)
        {
            try
            {
                string filePath = Mtd.FilePathDefaultsSystemparameters;
                if (System.IO.File.Exists(filePath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(filePath);
                    XmlNode xNode = xmlDoc.SelectSingleNode("//IOGroup[@Name = '" + IOGroup + "']");
                    foreach (XmlNode node in xNode)
                    {
                        for (int i = 0; i < dgv.Rows.Count; i++)
                        {
                            // The attribute and the cell value are compared as strings, so the
                            // cell's value must render exactly as the attribute text.
                            if (Object.Equals(node.Attributes["ClientHandle"].Value, dgv.Rows[i].Cells[0].Value.ToString()))
                            {
                                dgv.Rows[i].Cells[3].Value = node.Attributes["IOValue"].Value;
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex);
            }
        }
    }
}
