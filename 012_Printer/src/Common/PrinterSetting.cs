/*
 * Loads label layouts from XML\AutoFlowPrintSettings.xml under the install directory and picks the
 * layouts for two stations. The constructor stores the normal and error station names, then parses
 * the file: each element child of a PrintSetting element becomes a PrintBarcode, whose setup,
 * text, barcode and 2D code lists are filled from that child's own elements. After parsing,
 * printBarcode and printErrorBarcode are set to the first layout whose StationName matches each
 * name, or to null when none matches. Parse errors are logged and swallowed, so callers must check
 * both fields for null.
 */
using FilesOperation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Printer.Common
{
    public class PrinterSetting
    {
        /// <summary>
        /// Collects every parsed layout from all PrintSetting elements, not only the layouts for
        /// the two stations.
        /// </summary>
        public List<PrintBarcode> printBarcodes = new List<PrintBarcode>();
        /// <summary>
        /// The first layout for StationName; null when none matches or loading failed before
        /// selection.
        /// </summary>
        public PrintBarcode printBarcode;
        public PrintBarcode printErrorBarcode;
        /// <summary>
        /// These defaults are replaced by the constructor arguments before any parsing happens.
        /// </summary>
        private string StationName = "Scale01";
        private string StationErrorName = "Scale01Error";

        public PrinterSetting(string stationName, string stationErrorName)
        {
            try
            {
                this.StationName = stationName;
                this.StationErrorName = stationErrorName;
                // Must run after both names are set, because the selection at the end of parsing
                // compares layouts against them.
                GetPrinterSetting();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { ex.Message }, Log.LogType.Log, "Printer");
            }
        }

        private void GetPrinterSetting()
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                // The path is fixed relative to the executable's folder. A missing file throws,
                // the error is logged below, and printBarcodes stays empty.
                xml.Load(Mtd.AssemblyDirectory + "\\XML\\AutoFlowPrintSettings.xml");
                // GetElementsByTagName finds PrintSetting elements at any depth below the root.
                XmlNodeList nodeList = xml.DocumentElement.GetElementsByTagName("PrintSetting");
                foreach (XmlNode xmlNode in nodeList)
                {
                    // Only replaces a null list, so layouts from earlier PrintSetting elements are
                    // kept.
                    printBarcodes = printBarcodes ?? new List<PrintBarcode>();
                    foreach (XmlNode xmlNodeItem in xmlNode.ChildNodes)
                    {
                        // Skips comments and other non-element nodes so that the XmlElement casts
                        // below are valid.
                        if (!(xmlNodeItem is XmlElement)) continue;
                        // This local shadows the printBarcode field. Every list is created up
                        // front, so a layout with no matching children still has empty lists
                        // instead of nulls.
                        PrintBarcode printBarcode = new PrintBarcode();
                        printBarcode.printSetup = new PrintSetup();
                        printBarcode.printWords = new List<PrintWord>();
                        printBarcode.printCodes = new List<PrintCode>();
                        printBarcode.printCodeTypes = new List<PrintCodeType>();
                        printBarcode.print2DCodes = new List<Print2DCode>();
                        printBarcode.print2DCodeTypes = new List<Print2DCodeType>();
                        printBarcode.PrintName = ((XmlElement)xmlNodeItem).GetAttribute("PrintName");
                        printBarcode.StationName = ((XmlElement)xmlNodeItem).GetAttribute("StationName");
                        // PrintQty is required: a missing attribute gives an empty string,
                        // int.Parse throws, and loading stops at this layout.
                        printBarcode.PrintQty = int.Parse(((XmlElement)xmlNodeItem).GetAttribute("PrintQty"));
                        foreach (XmlNode childNode in ((XmlElement)xmlNodeItem).ChildNodes)
                        {
                            // Matching on element names is case-sensitive, and unknown names fall
                            // to the default branch. Repeated PrintSetup elements overwrite the
                            // same object, while each of the other kinds appends one item.
                            switch (childNode.Name)
                            {
                                case "PrintSetup":
                                    printBarcode.printSetup.Width = ((XmlElement)childNode).GetAttribute("Width");
                                    printBarcode.printSetup.Height = ((XmlElement)childNode).GetAttribute("Height");
                                    printBarcode.printSetup.Speed = ((XmlElement)childNode).GetAttribute("Speed");
                                    printBarcode.printSetup.Density = ((XmlElement)childNode).GetAttribute("Density");
                                    printBarcode.printSetup.Sensor = ((XmlElement)childNode).GetAttribute("Sensor");
                                    printBarcode.printSetup.Vertical = ((XmlElement)childNode).GetAttribute("Vertical");
                                    printBarcode.printSetup.Pchar = ((XmlElement)childNode).GetAttribute("Pchar");
                                    break;
                                case "PrintWord":
                                    PrintWord printWord = new PrintWord();
                                    // Each int.Parse here uses the current culture and throws on a
                                    // missing or non-numeric attribute, which ends the whole load.
                                    printWord.X = int.Parse(((XmlElement)childNode).GetAttribute("X"));
                                    printWord.Y = int.Parse(((XmlElement)childNode).GetAttribute("Y"));
                                    printWord.FontHeight = int.Parse(((XmlElement)childNode).GetAttribute("FontHeight"));
                                    printWord.Rotation = int.Parse(((XmlElement)childNode).GetAttribute("Rotation"));
                                    printWord.FontStype = int.Parse(((XmlElement)childNode).GetAttribute("FontStype"));
                                    printWord.FontUnderLine = int.Parse(((XmlElement)childNode).GetAttribute("FontUnderLine"));
                                    printWord.FaceName = ((XmlElement)childNode).GetAttribute("FaceName");
                                    printWord.Content = ((XmlElement)childNode).GetAttribute("Content");
                                    printWord.Text = ((XmlElement)childNode).GetAttribute("Text");
                                    printWord.Key = ((XmlElement)childNode).GetAttribute("Key");
                                    printBarcode.printWords.Add(printWord);
                                    break;
                                case "PrintCode":
                                    PrintCode printCode = new PrintCode();
                                    printCode.X = ((XmlElement)childNode).GetAttribute("X");
                                    printCode.Y = ((XmlElement)childNode).GetAttribute("Y");
                                    printCode.CodeType = ((XmlElement)childNode).GetAttribute("CodeType");
                                    printCode.Height = ((XmlElement)childNode).GetAttribute("Height");
                                    printCode.Readable = ((XmlElement)childNode).GetAttribute("Readable");
                                    printCode.Rotation = ((XmlElement)childNode).GetAttribute("Rotation");
                                    printCode.Narrow = ((XmlElement)childNode).GetAttribute("Narrow");
                                    printCode.Wide = ((XmlElement)childNode).GetAttribute("Wide");
                                    printCode.Text = ((XmlElement)childNode).GetAttribute("Text");
                                    printCode.Code = ((XmlElement)childNode).GetAttribute("Code");
                                    printBarcode.printCodes.Add(printCode);
                                    break;
                                case "PrintCodeType":
                                    PrintCodeType printCodeType = new PrintCodeType();
                                    // Only the exact string "Y" counts as true, so "y" or "Yes"
                                    // gives false.
                                    printCodeType.BarcodeFlag = ((XmlElement)childNode).GetAttribute("BarcodeFlag") == "Y";
                                    printCodeType.Format = ((XmlElement)childNode).GetAttribute("Format");
                                    printCodeType.Length = int.Parse(((XmlElement)childNode).GetAttribute("Length"));
                                    printCodeType.Order = int.Parse(((XmlElement)childNode).GetAttribute("Order"));
                                    printCodeType.Text = ((XmlElement)childNode).GetAttribute("Text");
                                    printCodeType.Type = ((XmlElement)childNode).GetAttribute("Type");
                                    printCodeType.ValidFlag = ((XmlElement)childNode).GetAttribute("ValidFlag") == "Y" ? true : false;
                                    printBarcode.printCodeTypes.Add(printCodeType);
                                    break;
                                case "Print2DCode":
                                    Print2DCode print2DCode = new Print2DCode();
                                    print2DCode.X = ((XmlElement)childNode).GetAttribute("X");
                                    print2DCode.Y = ((XmlElement)childNode).GetAttribute("Y");
                                    print2DCode.Height = ((XmlElement)childNode).GetAttribute("Height");
                                    print2DCode.Code = ((XmlElement)childNode).GetAttribute("Code");
                                    printBarcode.print2DCodes.Add(print2DCode);
                                    break;
                                case "Print2DCodeType":
                                    Print2DCodeType print2DCodeType = new Print2DCodeType();
                                    print2DCodeType.Order = int.Parse(((XmlElement)childNode).GetAttribute("Order"));
                                    print2DCodeType.ValidFlag = ((XmlElement)childNode).GetAttribute("ValidFlag") == "Y" ? true : false;
                                    print2DCodeType.Length = int.Parse(((XmlElement)childNode).GetAttribute("Length"));
                                    print2DCodeType.Format = ((XmlElement)childNode).GetAttribute("Format");
                                    print2DCodeType.Type = ((XmlElement)childNode).GetAttribute("Type");
                                    print2DCodeType.Text = ((XmlElement)childNode).GetAttribute("Text");
                                    printBarcode.print2DCodeTypes.Add(print2DCodeType);
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The layout is added only after all its children are read, so a failure
                        // partway through leaves it out.
                        printBarcodes.Add(printBarcode);
                    }
                }
                // Station matching is exact and case-sensitive. When names repeat, the layout that
                // comes first in the file wins, and if both station names are equal, both fields
                // point to the same object.
                printBarcode = printBarcodes.Where(n => n.StationName == StationName).FirstOrDefault();
                printErrorBarcode = printBarcodes.Where(n => n.StationName == StationErrorName).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // On failure, printBarcodes keeps the layouts finished before the error, while
                // printBarcode and printErrorBarcode are not assigned and stay null.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Log);
            }
        }
    }
}
