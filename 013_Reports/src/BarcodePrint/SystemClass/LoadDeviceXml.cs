/*
 * Reads label printer layouts from PrintSettings.xml in the application base directory into a
 * shared static list, once, the first time the class is used. The static constructor creates the
 * list and then calls the loader. The loader turns each element child of every PrintSetting
 * element into one PrintBarcode, filling in its setup, text items, barcodes, 2D codes and 2D code
 * types, and appends it to the list. Any exception during loading is logged and swallowed, so the
 * list keeps only the entries finished before the failure.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Reports.BarcodePrint.SystemClass
{
    public class LoadDeviceXml
    {
        /// <summary>
        /// Public, mutable and shared by every caller; it holds one entry per element child of each
        /// PrintSetting element, in document order, and stays empty if loading fails early.
        /// </summary>
        public static List<PrintBarcode> printBarcodes;

        /// <summary>
        /// Runs once, before the first access to printBarcodes; the list must exist before
        /// GetPrinterSetting runs because the loader appends to it.
        /// </summary>
        static LoadDeviceXml()
        {
            printBarcodes = new List<PrintBarcode>();
            GetPrinterSetting();
        }

        private static void GetPrinterSetting()
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // A missing or malformed file throws here, jumps to the catch, and leaves
                // printBarcodes empty.
                xmldoc.Load(AppDomain.CurrentDomain.BaseDirectory + "\\PrintSettings.xml");
                XmlElement root = xmldoc.DocumentElement;
                //Get all the nodes in the XML file

                XmlNodeList PrintSettings = root.GetElementsByTagName("PrintSetting");

                // GetElementsByTagName matches PrintSetting elements at any depth, not just direct
                // children of the root.
                foreach (XmlNode PrintSetting in PrintSettings)
                {
                    printBarcodes = printBarcodes ?? new List<PrintBarcode>();
                    PrintBarcode printBarcode;
                    //PrintSetting
                    XmlNodeList printSettingNodes = ((XmlElement)PrintSetting).ChildNodes;

                    foreach (XmlNode printSettingNode in printSettingNodes)
                    {
                        // Skips comments, text and other non-element nodes; any remaining element
                        // becomes a PrintBarcode, whatever its tag name.
                        if (!(printSettingNode is XmlElement))
                            continue;
                        // Every collection is created up front, so consumers get empty lists
                        // rather than null when a layout has no items of a kind.
                        printBarcode = new PrintBarcode();
                        printBarcode.printSetup = new PrintBarcode.PrintSetup();
                        printBarcode.printWords = new List<PrintBarcode.PrintWord>();
                        printBarcode.printCodes = new List<PrintBarcode.PrintCode>();
                        printBarcode.print2DCodes = new List<PrintBarcode.Print2DCode>();
                        printBarcode.print2DCodeTypes = new List<PrintBarcode.Print2DCodeType>();
                        printBarcode.PrintName = ((XmlElement)printSettingNode).GetAttribute("PrintName");
                        printBarcode.StationName = ((XmlElement)printSettingNode).GetAttribute("StationName");
                        // GetAttribute returns an empty string for a missing attribute, so a
                        // missing or non-numeric PrintQty makes int.Parse throw and ends the whole
                        // load.
                        printBarcode.PrintQty = int.Parse(((XmlElement)printSettingNode).GetAttribute("PrintQty"));
                        //child
                        XmlNodeList childNodes = ((XmlElement)printSettingNode).ChildNodes;
                        foreach (XmlNode childNode in childNodes)
                        {
                            // Exact, case-sensitive tag match; unknown tags and non-element nodes
                            // such as comments fall to default and are ignored.
                            switch (childNode.Name)
                            {
                                // Setup values stay as raw strings; if an element has several
                                // PrintSetup children, the last one wins.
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
                                    PrintBarcode.PrintWord printWord = new PrintBarcode.PrintWord();
                                    // Every numeric PrintWord attribute must be present and parse
                                    // as an int, or the load stops at this element.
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
                                    PrintBarcode.PrintCode printCode = new PrintBarcode.PrintCode();
                                    // PrintCode values are copied as strings with no checking, so
                                    // missing attributes become empty strings.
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
                                case "Print2DCode":
                                    PrintBarcode.Print2DCode print2DCode = new PrintBarcode.Print2DCode();
                                    print2DCode.X = ((XmlElement)childNode).GetAttribute("X");
                                    print2DCode.Y = ((XmlElement)childNode).GetAttribute("Y");
                                    print2DCode.Height = ((XmlElement)childNode).GetAttribute("Height");
                                    print2DCode.Code = ((XmlElement)childNode).GetAttribute("Code");
                                    printBarcode.print2DCodes.Add(print2DCode);
                                    break;
                                case "Print2DCodeType":
                                    PrintBarcode.Print2DCodeType print2DCodeType = new PrintBarcode.Print2DCodeType();
                                    // Order and Length are parsed as ints and throw on bad input,
                                    // like the PrintWord fields.
                                    print2DCodeType.Order = int.Parse(((XmlElement)childNode).GetAttribute("Order"));
                                    // Only an exact uppercase "Y" gives true; "y", "Yes" or a
                                    // missing attribute all give false.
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
                        // The entry is added only after all its children parse, so a failure
                        // partway through drops this element but keeps the ones added before it.
                        printBarcodes.Add(printBarcode);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so callers cannot tell a failed load from
                // a file with no layouts.
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }
    }
}
