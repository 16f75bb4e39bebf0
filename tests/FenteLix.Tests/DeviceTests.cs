using System;
using System.IO;
using System.Linq;
using System.Threading;
using EvraTroDevice;
using HLSpace;
using WindowsFormsApp1;
using Xunit;

namespace FenteLix.Tests
{
    public class InitTests : PluginTest
    {
        [Fact]
        public void InitCopiesSelectedShortcutFileAndSelectsIt()
        {
            string mine = Path.Combine(HLConfig.GetCustomCommandPath(), "Mine.xml");
            File.WriteAllText(mine, "<KeyboardShortcuts><Shortcut Key=\"m\" /></KeyboardShortcuts>");
            SetUserConfig("KeyboardShortcutsFile", "Mine.xml");
            Assert.Contains("Plug-in initialized", Click("btnInit"));
            Assert.Equal(File.ReadAllBytes(mine), File.ReadAllBytes(HLConfig.GetEvraTroShortCutPath()));
            Assert.Equal(HLConfig.GetEvraTroShortCutPath(), HLXmlParser.GetShortcutPath());
            Assert.Equal(new[] { "labInitTips", "btnInit" }, Panel().Select(i => i.Id));
            File.WriteAllText(mine, "<KeyboardShortcuts />");
            Click("btnInit");
            Assert.Contains("Key=\"m\"", File.ReadAllText(HLConfig.GetEvraTroShortCutPath()));
        }

        [Fact]
        public void InitFallsBackToDefaultShortcutFile()
        {
            SetUserConfig("KeyboardShortcutsFile", "Missing.xml");
            Click("btnInit");
            Assert.Equal(File.ReadAllBytes(Path.Combine(HLConfig.GetCustomCommandPath(), "CaptureOne Default.xml")), File.ReadAllBytes(HLConfig.GetEvraTroShortCutPath()));
        }

        [Fact]
        public void InitSelectsShortcutFileWhenUserConfigLacksIt()
        {
            File.Delete(HLConfig.GetUserConfigPath());
            Assert.Contains("Plug-in initialized", Click("btnInit"));
            Assert.Equal(HLConfig.GetEvraTroShortCutPath(), HLXmlParser.GetShortcutPath());
            File.WriteAllText(HLConfig.GetUserConfigPath(), "<configuration><userSettings><Settings /></userSettings></configuration>");
            File.Delete(HLConfig.GetEvraTroShortCutPath());
            Assert.Contains("Plug-in initialized", Click("btnInit"));
            Assert.Equal(HLConfig.GetEvraTroShortCutPath(), HLXmlParser.GetShortcutPath());
        }
    }

    public class DeviceTests : PluginTest
    {
        private readonly string photos;

        public DeviceTests()
        {
            photos = Directory.CreateDirectory(Path.Combine(Root, "Camera")).FullName;
            Initialized();
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ConnectSavesDeviceAndDisconnectLogsOut()
        {
            using (var camera = new Camera(photos))
            {
                Click("btnConnect");
                Assert.True(HLTcpService.IsConnected());
                Assert.Equal(Camera.Ssid, Label("labWifiName"));
                Assert.Equal(Camera.Version, Label("deviceVer"));
                Assert.Contains("Device connected.", Click("btnConnect"));
                Assert.Equal(1, camera.Logins);
                Click("btnDisconnect");
                Assert.False(HLTcpService.IsConnected());
                WaitFor(() => camera.Logins == 0);
            }
        }

        [Fact]
        public void ConnectWithoutCameraFails()
        {
            Assert.Contains("Connect failed", Click("btnConnect"));
            Assert.False(HLTcpService.IsConnected());
            Assert.Null(HLConfig.GetSetting("wifi_name"));
        }

        [Fact]
        public void NewPhotosLandInSessionCaptureFolder()
        {
            using (new Camera(photos))
            {
                Click("btnConnect");
                var random = new Random();
                byte[] raw = new byte[30000], jpeg = new byte[20000], lone = new byte[10000];
                random.NextBytes(raw);
                random.NextBytes(jpeg);
                random.NextBytes(lone);
                File.WriteAllBytes(Path.Combine(photos, "IMG_0001.CR3"), raw);
                File.WriteAllBytes(Path.Combine(photos, "IMG_0001.JPG"), jpeg);
                File.WriteAllBytes(Path.Combine(photos, "IMG_0002.JPG"), lone);
                string capture = Path.Combine(HLXmlParser.GetSessionPath(), "Capture");
                WaitFor(() => File.Exists(Path.Combine(capture, "IMG_0002.JPG")));
                Assert.Equal(raw, File.ReadAllBytes(Path.Combine(capture, "IMG_0001.CR3")));
                Assert.Equal(lone, File.ReadAllBytes(Path.Combine(capture, "IMG_0002.JPG")));
                Assert.False(File.Exists(Path.Combine(capture, "IMG_0001.JPG")));
            }
        }
    }
}
