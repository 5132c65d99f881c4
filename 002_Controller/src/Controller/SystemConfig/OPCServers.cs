/*
 * Loads the OPC UA server list once per process from OPCUADeviceService.xml in the assembly
 * directory and keeps it in the static opcServices list, which the static constructor fills before
 * opcServices is first read. Each Server element becomes a Server whose Groups come from its child
 * elements, and each group's children become Items. Attributes that are left out keep the objects'
 * defaults. Any failure is logged, and the list keeps whatever servers were added before it.
 */
using Common;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Controller.SystemConfig
{
    /// <summary> 
    /// 全局变量  
    /// </summary>  
    public class OPCServers
    {
        static OPCServers()
        {
            InitDeviceSetting();
        }

        /// <summary>
        /// 设备服务
        /// </summary>
        public static List<Server> opcServices;
        private static void InitDeviceSetting()
        {
            try
            {
                opcServices = new List<Server>();
                XmlDocument xmlDoc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                // Every child node is read as a group or item, and a comment node has no
                // attributes, so reading one would throw and end the load.
                settings.IgnoreComments = true;//忽略文档里面的注释
                XmlReader reader = XmlReader.Create($@"{Common.FilesOperation.AssemblyDirectory}\OPCUADeviceService.xml", settings);
                xmlDoc.Load(reader);
                XmlElement xe = xmlDoc.DocumentElement;
                // GetElementsByTagName matches Server elements at any depth below the root, in
                // document order.
                XmlNodeList servers = xe.GetElementsByTagName("Server");
                xmlDoc = null;
                Server opcService = null;
                foreach (XmlNode xeServer in servers)
                {
                    // ChannelName is not stored on the Server; it only feeds the NodeId format of
                    // this server's items and resets to empty for each server.
                    var ChannelName = "";
                    opcService = new Server();
                    opcService.Groups = new List<Group>();
                    
                    if (xeServer.Attributes["url"] != null)
                        opcService.url = xeServer.Attributes["url"].Value;
                    if (xeServer.Attributes["Name"] != null)
                        opcService.Name = xeServer.Attributes["Name"].Value;
                    if (xeServer.Attributes["ChannelName"] != null)
                        ChannelName = xeServer.Attributes["ChannelName"].Value;
                    // int.Parse and Byte.Parse throw on text that is not a number (or, for
                    // DeviceNo, on a value outside 0–255), and that ends the whole load in the
                    // catch below.
                    if (xeServer.Attributes["Num"] != null)
                        opcService.Num = int.Parse(xeServer.Attributes["Num"].Value);
                    if (xeServer.Attributes["CommType"] != null)
                        opcService.CommType = int.Parse(xeServer.Attributes["CommType"].Value);
                    if (xeServer.Attributes["DeviceNo"] != null)
                        opcService.DeviceNo = Byte.Parse(xeServer.Attributes["DeviceNo"].Value);
                    // The server is added before its groups are read, so a failure inside a group
                    // still leaves this server in the list with the groups parsed so far.
                    opcServices.Add(opcService);
                    XmlNodeList xeGrouplist = ((XmlElement)xeServer).ChildNodes;
                    Group servergroup = null;
                    foreach (XmlNode xeGroup in xeGrouplist)
                    {
                        servergroup = new Group();
                        servergroup.Items = new List<Item>();
                        if (xeGroup.Attributes["Num"] != null)
                            servergroup.Num = int.Parse(xeGroup.Attributes["Num"].Value);
                        if (xeGroup.Attributes["Name"] != null)
                            servergroup.Name = xeGroup.Attributes["Name"].Value;
                        opcService.Groups.Add(servergroup);
                        XmlNodeList xeItemlist = ((XmlElement)xeGroup).ChildNodes;
                        Item item = null;
                        foreach (XmlNode xeItem in xeItemlist)
                        {
                            item = new Item();
                            if (xeItem.Attributes["Path"] != null)
                                item.Path = xeItem.Attributes["Path"].Value;
                            // NodeId is a format string whose {0} receives ChannelName plus a dot:
                            // with ChannelName "Ch1", "{0}Scale1" becomes "Ch1.Scale1", and with
                            // no ChannelName attribute it becomes ".Scale1".
                            if (xeItem.Attributes["NodeId"] != null)
                                item.NodeId = string.Format(xeItem.Attributes["NodeId"].Value, ChannelName + ".");
                            if (xeItem.Attributes["ClientHandle"] != null)
                                item.ClientHandle = int.Parse(xeItem.Attributes["ClientHandle"].Value);
                            if (xeItem.Attributes["ServerHandle"] != null)
                                item.ServerHandle = int.Parse(xeItem.Attributes["ServerHandle"].Value);
                            if (xeItem.Attributes["DecimalDigit"] != null)
                                item.DecimalDigit = int.Parse(xeItem.Attributes["DecimalDigit"].Value);
                            if (xeItem.Attributes["SamplingInterval"] != null)
                                item.SamplingInterval = int.Parse(xeItem.Attributes["SamplingInterval"].Value);
                            if (xeItem.Attributes["Byte"] != null)
                                item.Byte = int.Parse(xeItem.Attributes["Byte"].Value);
                            if (xeItem.Attributes["Name"] != null)
                                item.Name = xeItem.Attributes["Name"].Value;
                            if (xeItem.Attributes["Type"] != null)
                                item.Type = xeItem.Attributes["Type"].Value;
                            if (xeItem.Attributes["LanguageCode"] != null)
                                item.LanguageCode = xeItem.Attributes["LanguageCode"].Value;
                            if (xeItem.Attributes["Description"] != null)
                                item.Description = xeItem.Attributes["Description"].Value;
                            servergroup.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged under LogType.All and not rethrown, so callers see an empty or
                // partial opcServices rather than a type-initialization failure.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.All);
            }
        }
    }
}
