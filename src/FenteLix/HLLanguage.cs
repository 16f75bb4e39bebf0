using System.Collections.Generic;
using System.IO;

namespace HLSpace
{
    class HLLanguage
    {
        public static Dictionary<string, string> lanStr;
        public static string languageName;

        /// <summary>
        /// 解析语言文件，每行 key=value
        /// </summary>
        public static void Parse(string path)
        {
            var dict = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                int pos = line.IndexOf('=');
                if (pos > 0)
                {
                    dict[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                }
            }
            lanStr = dict;
        }

        public static string tr(string key)
        {
            return lanStr != null && lanStr.TryGetValue(key, out string value) ? value : key;
        }
    }
}
