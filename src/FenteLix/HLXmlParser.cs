using System.IO;
using System.Xml;

namespace HLSpace
{
    class HLXmlParser
    {
        private const string ShortcutSetting = "//setting[@name='KeyboardShortcutsFile']/value";

        /// <summary>
        /// C1当前选择的快捷键文件完整路径，没有返回""
        /// </summary>
        public static string GetShortcutPath()
        {
            string fileName = GetUserConfigValue(ShortcutSetting);
            return fileName == "" ? "" : Path.Combine(HLConfig.GetCustomCommandPath(), fileName);
        }

        /// <summary>
        /// 让C1勾选EvraTro快捷键文件
        /// </summary>
        public static void InitSelectLastShortCut()
        {
            string xmlPath = HLConfig.GetUserConfigPath();
            XmlDocument doc = new XmlDocument();
            if (File.Exists(xmlPath))
            {
                doc.Load(xmlPath);
            }
            else
            {
                doc.LoadXml("<configuration><userSettings><CaptureOne.Properties.Settings /></userSettings></configuration>");
            }
            XmlNode value = doc.SelectSingleNode(ShortcutSetting);
            if (value == null)
            {
                // C1没保存过这个设置时补上
                XmlElement setting = doc.CreateElement("setting");
                setting.SetAttribute("name", "KeyboardShortcutsFile");
                setting.SetAttribute("serializeAs", "String");
                value = setting.AppendChild(doc.CreateElement("value"));
                doc.SelectSingleNode("//userSettings/*").AppendChild(setting);
            }
            value.InnerText = Path.GetFileName(HLConfig.GetEvraTroShortCutPath());
            doc.Save(xmlPath);
        }

        /// <summary>
        /// C1当前session目录
        /// </summary>
        public static string GetSessionPath()
        {
            return GetUserConfigValue("//setting[@name='CurrentSessionFolder']/value");
        }

        private static string GetUserConfigValue(string xpath)
        {
            string xmlPath = HLConfig.GetUserConfigPath();
            if (!File.Exists(xmlPath))
            {
                return "";
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            return doc.SelectSingleNode(xpath)?.InnerText ?? "";
        }
    }
}
