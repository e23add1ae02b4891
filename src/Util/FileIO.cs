/*
 * Thin UTF-8 file helpers that create the target folder on demand; path and name are joined by
 * plain concatenation, so one of them must supply the separator, e.g. Save("a/b/", "c.txt") writes
 * a/b/c.txt.
 */
using System.Text;
using System.IO;

namespace Util
{
    public class FileIO
    {
        /// <summary>
        /// 判断地址存在
        /// </summary>
        /// <param name="path"></param>
        public static void IsSavePath(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
        /// <summary>
        /// 保存log信息
        /// </summary>
        public static void Save(string path, string name, string com)
        {
            string AllPath = path + name;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // Overwrites any existing file; AppendSave instead adds to its end and creates it if
            // absent.
            File.WriteAllText(AllPath, com, Encoding.UTF8);
        }


        public static void AppendSave(string path, string name, string com)
        {
            string AllPath = path + name;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            File.AppendAllText(AllPath, com, Encoding.UTF8);
        }
        //读取
        public static StringBuilder Load(string path, string name)
        {
            string AllPath = path + name;
            StringBuilder sb = new StringBuilder();
            // ReadAllText throws if the file does not exist, since no folder or file check is done
            // here.
            sb.Append(File.ReadAllText(AllPath, Encoding.UTF8));
            return sb;
        }

    }
}
