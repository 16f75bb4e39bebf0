using System.Collections.Generic;
using System.Linq;
using HLSpace;
using PhaseOne.Plugin;
using Xunit;

namespace FenteLix.Tests
{
    public class PanelTests : PluginTest
    {
        [Fact]
        public void WithoutEvraTroShortcutFileShowsInitPanel()
        {
            Item[] panel = Panel();
            Assert.Equal(new[] { "labInitTips", "btnInit" }, panel.Select(i => i.Id));
            Assert.Equal("Initialize plug-in", panel[1].Title);
        }

        [Fact]
        public void MainPanelShowsSavedDeviceInEnglish()
        {
            Initialized();
            HLConfig.SetSetting("wifi_name", "EvraTro-1");
            HLConfig.SetSetting("device_ver", "2.0");
            Assert.Equal("EvraTro-1", Label("labWifiName"));
            Assert.Equal("2.0", Label("deviceVer"));
            Assert.Equal("1.5.1", Label("pluginVer"));
            Assert.Equal("Connect device", Panel().Single(i => i.Id == "btnConnect").Title);
        }

        [Fact]
        public void ZhChsShowsChinese()
        {
            SetUserConfig("UICulture", "zh-CHS");
            Assert.Equal("初始化插件", Panel().Single(i => i.Id == "btnInit").Title);
        }
    }

    public class FormatTests : PluginTest
    {
        private string Format()
        {
            Initialized();
            return Panel().OfType<ListItem>().Single(i => i.Id == "mode").Value.Title;
        }

        [Fact]
        public void UpdatedFormatIsShown()
        {
            Assert.Equal("RAW&JPEG", Format());
            Plugin.UpdateSettings("mode", "JPEG");
            Assert.Equal("JPEG", Format());
        }

        [Fact]
        public void UnknownSavedFormatShowsRawAndJpeg()
        {
            HLConfig.SetSetting("file_format", "TIFF");
            Assert.Equal("RAW&JPEG", Format());
        }
    }

    public class ActionSettingsTests
    {
        private readonly FenteLix plugin = new FenteLix();
        private readonly PluginAction action = new PluginAction("open");

        [Fact]
        public void ValidateSettingsNeedsCheckedBoolItem()
        {
            var refused = plugin.ValidateSettings(action, new Dictionary<string, object> { ["bool-item"] = false });
            Assert.Equal("It has to be checked", refused.ErrorMessages["bool-item"]);
            Assert.Empty(plugin.ValidateSettings(action, new Dictionary<string, object> { ["bool-item"] = true }).ErrorMessages);
            Assert.Throws<PluginException>(() => plugin.ValidateSettings(action, new Dictionary<string, object>()));
        }

        [Fact]
        public void GetTasksMakesOneTaskPerFile()
        {
            FileHandlingPluginTask[] tasks = plugin.GetTasks(action, new[] { "a.CR3", "b.JPG" }).ToArray();
            Assert.Equal(new[] { "a.CR3", "b.JPG" }, tasks.Select(t => t.Files.Single()));
            Assert.All(tasks, t => Assert.Same(action, t.Action));
            Assert.NotEqual(tasks[0].Id, tasks[1].Id);
        }
    }
}
