#pragma warning disable SA1633 // File should have header
#pragma warning restore SA1633 // File should have header

namespace FenteLix
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using HLSpace;
    using PhaseOne.Plugin;
    using PhaseOne.Plugin.ProcessSettings;
    using WindowsFormsApp1;

    public class FenteLix : IOpenWithPlugin, IFileHandlingPlugin, ISettingsPlugin, IActionSettings, IVariantProcessing
    {
        public static bool restartAlready = true;

        private BitmapImage getImage(string argPath)
        {
            Stream stmBf = System.IO.File.Open(argPath, FileMode.Open);
            var btm = new BitmapImage();
            btm.BeginInit();
            btm.StreamSource = stmBf;
            btm.EndInit();
             return btm;
        }

        public IEnumerable<FileHandlingPluginTask> GetTasks(PluginAction argPluginAction, IEnumerable<string> argFiles)
        {
            return argFiles.Select(f => new FileHandlingPluginTask(Guid.NewGuid(), argPluginAction, new[] { f }));
        }

        public IEnumerable<ElementsGroup> GetSettings()
        {
            Console.Out.WriteLine("Get settings call！");
            if (HLLanguage.lanStr == null)
            {
                string pluginPath = HLConfig.GetCaptureOnePluginPath();
                Console.WriteLine("plugin path=" + pluginPath);
                // 加载语言资源
                string xmlPath = HLConfig.GetUserConfigPath();
                string uiCulture = "";
                if (File.Exists(xmlPath))
                {
                    // 创建 XmlDocument 对象并加载 XML 文件
                    XmlDocument doc = new XmlDocument();
                    doc.Load(xmlPath);
                    // 查找 name="UICulture" 的 value 元素
                    XmlNode uiCultureNode = doc.SelectSingleNode("//setting[@name='UICulture']/value");
                    uiCulture = uiCultureNode?.InnerText ?? "";
                }
                if (uiCulture == "zh-CHS" || uiCulture == "zh-CHT" )
                {
                    HLSpace.HLLanguage.languageName = "Chinese";
                }
                else
                {
                    HLSpace.HLLanguage.languageName = "English";
                }
                string lanPath = Path.Combine(pluginPath, HLLanguage.languageName + ".lan");
                Console.WriteLine("lang path=" + lanPath);
                HLSpace.HLLanguage.Parse(lanPath);
            }
            
            bool hasInited = File.Exists(HLSpace.HLConfig.GetEvraTroShortCutPath());
            var ret = new List<Element>();
            var formatTypes = new ListOption[]
            {
                new ListOption("RAW&JPEG", "RAW&JPEG"),
                new ListOption("RAW", "RAW"),
                new ListOption("JPEG", "JPEG"),
            };
            ListItem listItem = new ListItem("mode", HLLanguage.tr("lang_file_format"), formatTypes);
            listItem.Value = formatTypes.ElementAt(1);
            string currentFormat = HLConfig.GetSetting("file_format");
            if (currentFormat != null)
            {
                Console.WriteLine("get format=" + currentFormat);
                listItem.Value = formatTypes.ElementAt(0);  // 防止xml没记录
                for (int i = 0; i < formatTypes.Count(); i++)
                {
                    if (currentFormat == formatTypes.ElementAt(i).Title)
                    {
                        listItem.Value = formatTypes.ElementAt(i);
                        break;
                    }
                }
            }
            else
            {
                Console.WriteLine("format empty");
                listItem.Value = formatTypes.ElementAt(0);  // 防止xml没记录
            }

            // 获取当前进程 ID
            Process currProcess = Process.GetCurrentProcess();
            Console.WriteLine(string.Format("plugin processid={0}", currProcess.Id));

            if (!hasInited || !restartAlready)
            {
                ButtonItem btnInitPlugin = new ButtonItem(id: "btnInit", title: HLLanguage.tr("lang_init_plugin"));
                LabelItem labelItemInitTips = new LabelItem(id: "labInitTips", title: "");
                labelItemInitTips.Value = HLLanguage.tr("lang_please_restart");
                ret.Add(labelItemInitTips);
                ret.Add(btnInitPlugin);
            }
            else
            {
                LabelItem labelItem = new LabelItem(id: "introduction", title: "");
                LabelItem labelPluginVer = new LabelItem(id: "pluginVer", title: HLLanguage.tr("lang_plugin_ver"));
                LabelItem labelDeviceVer = new LabelItem(id: "deviceVer", title: HLLanguage.tr("lang_device_ver"));
                LabelItem labelWifiName = new LabelItem(id: "labWifiName", title: HLLanguage.tr("lang_wifi_name"));
                ButtonItem btnChangeWifi = new ButtonItem(id: "btnWifi", title: HLLanguage.tr("lang_change_wifi"));
                ButtonItem btnConnectDevice = new ButtonItem(id: "btnConnect", title: HLLanguage.tr("lang_connect_device"));
                ButtonItem btnDisconnect = new ButtonItem(id: "btnDisconnect", title: HLLanguage.tr("lang_disconnect"));
                LabelItem labelUseDescription = new LabelItem(id: "labWifiName", title: HLLanguage.tr("lang_use_description"));
                labelItem.Value = HLLanguage.tr("lang_detail");
                labelPluginVer.Value = "1.5.1";
                labelUseDescription.Value = HLLanguage.tr("lang_use_description_val");
                labelWifiName.Value = HLConfig.GetSetting("wifi_name");
                labelDeviceVer.Value = HLConfig.GetSetting("device_ver");
                ret.Add(labelItem);
                ret.Add(labelPluginVer);
                ret.Add(labelDeviceVer);
                ret.Add(labelWifiName);
                ret.Add(listItem);
                ret.Add(btnChangeWifi);
                ret.Add(btnConnectDevice);
                ret.Add(btnDisconnect);
                ret.Add(labelUseDescription);
            }

            var group1 = new ElementsGroup(tag: "settings", title: "", ret.ToArray());
            return new[] { group1 };
        }

        public bool UpdateSettings(string argKey, object argValue)
        {
            Console.WriteLine("update settings event invoke,key=" + argKey);
            switch (argKey)
            {
                // 选择相片格式
                case "mode":
                    string format = (string)argValue;
                    Console.WriteLine("update settings,format=" + format);
                    HLSpace.HLConfig.SetSetting("file_format", format);
                    break;
                default:
                    break;
            }

            return false;
        }
        
        public bool HandleEvent(SettingsEvent argSettingsEvent, Item argItem)
        {
            Console.WriteLine("handle event invoke");
            ButtonItem btnItem = argItem as ButtonItem;
            if (btnItem != null)
            {
                if (btnItem.Id == "btnWifi")
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = "ms-availablenetworks:",
                            UseShellExecute = true
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("打开 Wi-Fi 设置失败: " + ex.Message);
                    }
                }
                if(btnItem.Id == "btnConnect")
                {
                    if(HLTcpService.IsConnected())
                    {
                        HLMsgBox.ShowMsg(HLLanguage.tr("lang_notify_from_plugin"), HLLanguage.tr("lang_connect_success"));
                        return true;
                    }
                    string ssid = "";
                    string deviceIP = "";
                    string version = "";
                    bool isConnected = HLUdpService.SendBroadcast(ref ssid, ref deviceIP, ref version);
                    if(isConnected)
                    {
                        // 保存服务器IP
                        HLHttpService._serverIP = deviceIP;
                        isConnected = HLTcpService.LoginSrv(deviceIP, ssid);
                        if(isConnected)
                        {
                            HLSpace.HLConfig.SetSetting("wifi_name", ssid);
                            HLSpace.HLConfig.SetSetting("device_ver", version);
                        }
                    }
                    if(!isConnected)
                    {
                        HLMsgBox.ShowMsg(HLLanguage.tr("lang_notify_from_plugin"), HLLanguage.tr("lang_connect_fail"));
                    }
                }
                if (btnItem.Id == "btnDisconnect")
                {
                    HLTcpService.DeviceOffline();
                }
                // 初始化插件
                if(btnItem.Id == "btnInit")
                {
                    // 先提取当前快捷键文件
                     string shortCutPath = HLXmlParser.GetShortcutPath();
                    Console.WriteLine("short cut path="+shortCutPath);
                    restartAlready = false;//还是得重启C1
                    //C1让插件使用快捷键文件
                    if (!File.Exists(shortCutPath))
                    {
                        shortCutPath = Path.Combine(HLConfig.GetCustomCommandPath(), "CaptureOne Default.xml");
                    }
                    if (File.Exists(shortCutPath))
                    {
                        //我们做备份
                        string hlShortcutPath = HLConfig.GetEvraTroShortCutPath();
                        if (!File.Exists(hlShortcutPath))
                        {
                            // 执行复制，第三个参数为 true 表示允许覆盖目标文件（如果已存在）
                            File.Copy(shortCutPath, hlShortcutPath, true);
                            //勾选快捷键文件
                            HLXmlParser.InitSelectLastShortCut();
                            
                            Console.Out.WriteLine("快捷键文件创建成功！");
                        }
                        else
                        {
                            Console.Out.WriteLine("快捷键文件已存在！");
                        }
                    }
                    else
                    {
                        Console.Out.WriteLine("快捷键源文件不存在，无法拷贝。");
                    }

                    HLMsgBox.ShowMsg(HLLanguage.tr("lang_notify_from_plugin"), HLLanguage.tr("lang_plugin_init_success"));
                }
            }
            return true;
        }
        
        public IEnumerable<ElementsGroup> GetSettings(PluginAction argAction, IDictionary<string, object> argCurrentValues)
        {
            var group1 = new ElementsGroup(tag: "group1", title: "Options 1", new BoolItem(id: "bool-item", title: "Bool item", isChecked: false));
            return new[]
            {
                group1,
            };
        }

        public bool UpdateSettings(PluginAction argAction, IDictionary<string, object> argCurrentValues, string argUpdatedKey, object argUpdatedValue)
        {
            return false;
        }

        public ValidationResult ValidateSettings(PluginAction argAction, IDictionary<string, object> argSettings)
        {
            if (argSettings.TryGetValue("bool-item", out object value))
            {
                if ((bool)value == false)
                {
                    return new ValidationResult(errorMessages: new Dictionary<string, string> { { "bool-item", "It has to be checked" } });
                }

                return new ValidationResult();
            }

            throw new PluginException("Unable to validate - internal error");
        }

        public IDictionary<string, object> GetProcessingSettingsForAction(PluginAction argAction)
        {
            var values = new Dictionary<string, object>();
            values["COSupportedFileFormats"] = new COProcessFileFormat[]
            {
                COProcessFileFormat.JPEG,
                COProcessFileFormat.RAW,
            };
            values["fileFormat"] = COProcessFileFormat.RAW;
            values["includeAnnotations"] = true;
            values["includeKeywordsMetadata"] = COProcessMetadataIncludeKeywords.WhenCaptionNotSet;
            values["scaleMethod"] = COProcessScaleMethod.LongEdge;
            values["longEdgeScale"] = new Dictionary<string, object>() { ["length"] = 100, ["unit"] = COProcessSizeUnit.Percent };
            return values;
        }

        public ProcessingSettingsVisibility GetProcessingSettingsVisibilityForAction(PluginAction argAction)
        {
            return ProcessingSettingsVisibility.Hide;
        }

        public IEnumerable<PluginAction> GetOpenWithActions(IDictionary<string, int> argInfo, OpenWithPluginRole argRole)
        {
            throw new NotSupportedException();
        }

        public PluginActionOpenWithResult StartOpenWithTask(FileHandlingPluginTask argTask, ReportProgress argProgress)
        {
            throw new NotSupportedException();
        }
    }
}
