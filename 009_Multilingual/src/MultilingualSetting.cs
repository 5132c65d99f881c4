/*
 * Loads multilingual string resources from XML files in a MultiLanguageXml\AWS folder next to the
 * executing assembly. Action writes them into Redis database 15, and GetMultilingual returns them
 * in memory. Both scan files whose names start with "Resources" and take a five-character language
 * code from after the first dot. Each sys:String element's x:Key maps to its text, and each
 * x:Static element's x:Key maps to an empty string. Redis settings come from the injected
 * dictionary, or from app settings when it is empty, and failures are logged instead of thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ComponentParts;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using RedisOperation;
using System.Configuration;
using StackExchange.Redis;
using FilesOperation;

namespace Multilingual
{
    [Export(typeof(IActionCompose))]
    [ExportMetadata("name", "Multilingual")]
    public class MultilingualSetting : IActionCompose
    {
        /// <summary>
        /// If this has any entries, it must hold RedisConns and RedisIP, or the lookup throws and
        /// Action logs and stops.
        /// </summary>
        private Dictionary<string, string> _systemConfig;

        [ImportingConstructor]
        public MultilingualSetting([Import("SystemConfig")] Dictionary<string, string> systemConfig)
        {
            this._systemConfig = systemConfig;
        }

        public override void Action()
        {
            try
            {
                string redisConns = string.Empty;
                string redisIP = string.Empty;

                if (_systemConfig.Count > 0)
                {
                    redisConns = _systemConfig["RedisConns"];
                    redisIP = _systemConfig["RedisIP"];
                }
                else
                {
                    string strTemp = ConfigurationManager.AppSettings["RedisConns"].ToString();
                    // Only the connection string from app settings is stored encrypted. If
                    // decryption fails, an empty string is passed on to RedisServer.
                    redisConns = Decrypt("PLACEHOLDER_KEY", strTemp);
                    redisIP = ConfigurationManager.AppSettings["RedisIP"].ToString();
                }

                var server = new RedisServer(redisConns, redisIP, 6379);
                RedisDatabaseEx db = server.GetDataBase(15);
                // Clearing database 15 before writing means resource keys deleted from the XML
                // files do not linger. Each language becomes one hash whose fields are resource
                // keys.
                server.FlushDB(15);

                string Language = string.Empty;
                string[] files = Directory.GetFiles(this.AssemblyDirectory + "\\MultiLanguageXml\\AWS");
                foreach (string file in files)
                {
                    FileInfo fi = new FileInfo(file);

                    if (fi.Name.StartsWith("Resources"))
                    {
                        // For example, "Resources.en-US.xaml" has its first dot at index 9, so
                        // five characters from index 10 give "en-US". A name with fewer than five
                        // characters after the dot throws, which ends the whole load.
                        Language = fi.Name.Substring(fi.Name.IndexOf('.') + 1, 5);

                        XmlDocument doc = new XmlDocument();
                        doc.Load(file);

                        XmlNode root = doc.ChildNodes[0];
                        XmlNodeList nodelist = root.ChildNodes;
                        foreach (XmlNode xn in nodelist)
                        {
                            if (xn.Name == "sys:String")
                            {
                                // FireAndForget does not wait for a reply, so a failed write is
                                // not seen here. A repeated x:Key simply overwrites the earlier
                                // field.
                                db.RedisDatabase.HashSet(Language, xn.Attributes["x:Key"].Value, xn.InnerText, When.Always, CommandFlags.FireAndForget);
                            }
                            else if(xn.Name == "x:Static")
                            {
                                db.RedisDatabase.HashSet(Language, xn.Attributes["x:Key"].Value, string.Empty, When.Always, CommandFlags.FireAndForget);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BASESYSTEM);
            }
        }

        public override Dictionary<string, Hashtable> GetMultilingual()
        {
            try
            {

                Dictionary<string, Hashtable> dicMultilingualResource = new Dictionary<string, Hashtable>();
                string Language = string.Empty;
                string[] files = Directory.GetFiles(this.AssemblyDirectory + "\\MultiLanguageXml\\AWS");
                foreach (string file in files)
                {
                    FileInfo fi = new FileInfo(file);

                    if (fi.Name.StartsWith("Resources"))
                    {
                        Language = fi.Name.Substring(fi.Name.IndexOf('.') + 1, 5);

                        XmlDocument doc = new XmlDocument();
                        doc.Load(file);

                        // Only the direct children of the document's first child node are
                        // examined.
                        XmlNode root = doc.ChildNodes[0];
                        XmlNodeList nodelist = root.ChildNodes;

                        Hashtable ht = new Hashtable();
                        foreach (XmlNode xn in nodelist)
                        {
                            if (xn.Name == "sys:String")
                            {
                                // Hashtable.Add throws on a repeated x:Key within one file, and
                                // the dictionary Add below throws when two files give the same
                                // language code. Either case makes the method log and return null.
                                ht.Add(xn.Attributes["x:Key"].Value, xn.InnerText);
                            }
                            else if (xn.Name == "x:Static")
                            {
                                ht.Add(xn.Attributes["x:Key"].Value, string.Empty);
                            }
                        }
                        dicMultilingualResource.Add(Language, ht);
                    }
                }
                return dicMultilingualResource;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BASESYSTEM);
                // Callers get null, not a partial result, whenever any file fails.
                return null;
            }
        }

        /// <summary>
        /// Decrypts Base64 text with DES, using the key's first eight characters as UTF-8 key bytes
        /// and the shared IV. A key shorter than eight characters, bad Base64 or bad padding all
        /// return an empty string.
        /// </summary>
        public string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                byte[] rgbKey = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] rgbIV = IV;
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();

                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);

                cStream.FlushFinalBlock();
                return System.Text.Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        public string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, and unescaping its path turns sequences such as %20 back
                // into characters before the folder is taken.
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Eight bytes, matching the DES block size, reused by every Decrypt call.
        /// </summary>
        private static byte[] IV = new byte[] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };
    }
}
