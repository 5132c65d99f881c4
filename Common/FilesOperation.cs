/*
 * Gives the executing assembly's folder and a create-if-missing helper for directories.
 */
using System;
using System.IO;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public class FilesOperation
    {
        /// <summary>
        /// 程序集所在的目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; LocalPath turns it into a local path before the file
                // name is stripped.
                string path = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// 创建目录(已存在时不做任何事)
        /// </summary>
        public void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
