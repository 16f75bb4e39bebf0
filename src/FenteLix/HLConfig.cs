using System;
using System.IO;
using System.Xml.Linq;

namespace HLSpace
{
    class HLConfig
    {
        /// <summary>
        /// 插件目录（FenteLix.dll所在目录）
        /// </summary>
        public static string GetCaptureOnePluginPath()
        {
            return Path.GetDirectoryName(new Uri(typeof(HLConfig).Assembly.CodeBase).LocalPath);
        }

        public static string GetAppLocalPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }

        /// <summary>
        /// C1的user.config
        /// </summary>
        public static string GetUserConfigPath()
        {
            return Path.Combine(GetAppLocalPath(), "CaptureOne", "user.config");
        }

        /// <summary>
        /// C1的快捷键文件目录
        /// </summary>
        public static string GetCustomCommandPath()
        {
            return Path.Combine(GetAppLocalPath(), "CaptureOne", "Shortcuts");
        }

        public static string GetEvraTroShortCutPath()
        {
            return Path.Combine(GetCustomCommandPath(), "EvraTro.xml");
        }

        private static string GetSettingPath()
        {
            return Path.Combine(GetAppLocalPath(), "EvraTro", "settings.xml");
        }

        /// <summary>
        /// 读取插件配置，没保存过返回null
        /// </summary>
        public static string GetSetting(string key)
        {
            string path = GetSettingPath();
            if (!File.Exists(path))
            {
                return null;
            }
            return XDocument.Load(path).Root.Element(key)?.Value;
        }

        public static void SetSetting(string key, string value)
        {
            string path = GetSettingPath();
            XDocument doc = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("settings"));
            doc.Root.SetElementValue(key, value);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            doc.Save(path);
        }
    }
}
