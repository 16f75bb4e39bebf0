using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using HLSpace;
using PhaseOne.Plugin;
using WindowsFormsApp1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenteLix.Tests
{
    // Each test gets its own LocalApplicationData (XDG_DATA_HOME) holding Capture One's files from stubs/CaptureOne.
    public abstract class PluginTest : IDisposable
    {
        protected readonly FenteLix Plugin = new FenteLix();
        protected readonly string Root = Path.Combine(Path.GetTempPath(), "fentelix-" + Guid.NewGuid());

        protected PluginTest()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
            Directory.CreateDirectory(HLConfig.GetCustomCommandPath());
            string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CaptureOne");
            File.Copy(Path.Combine(stubs, "CaptureOne Default.xml"), Path.Combine(HLConfig.GetCustomCommandPath(), "CaptureOne Default.xml"));
            File.WriteAllText(HLConfig.GetUserConfigPath(), File.ReadAllText(Path.Combine(stubs, "user.config")).Replace("/tmp/CaptureOneSession", Path.Combine(Root, "Session")));
            HLConfig.SetSetting("broadcast_ip", "127.0.0.1");
            HLLanguage.lanStr = null;
            FenteLix.restartAlready = true;
        }

        public void Dispose()
        {
            HLTcpService.DeviceOffline();
            Directory.Delete(Root, true);
        }

        protected Item[] Panel()
        {
            return Plugin.GetSettings().SelectMany(g => g.Elements).OfType<Item>().ToArray();
        }

        protected string Label(string id)
        {
            return Panel().OfType<LabelItem>().First(l => l.Id == id).Value;
        }

        // The state after an init and a restart of Capture One: the main panel shows.
        protected void Initialized()
        {
            File.WriteAllText(HLConfig.GetEvraTroShortCutPath(), "<KeyboardShortcuts />");
        }

        protected void SetUserConfig(string name, string value)
        {
            string path = HLConfig.GetUserConfigPath();
            var doc = System.Xml.Linq.XDocument.Load(path);
            doc.Descendants("setting").First(s => (string)s.Attribute("name") == name).SetElementValue("value", value);
            doc.Save(path);
        }

        // Clicks a button of the panel as Capture One does, closes the message boxes it opens and returns what the plug-in printed.
        protected string Click(string id)
        {
            ButtonItem button = Panel().OfType<ButtonItem>().Single(b => b.Id == id);
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(output));
            bool done = false;
            var closer = new Thread(() =>
            {
                while (!done)
                {
                    try
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                        {
                            form.BeginInvoke((Action)form.Close);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    Thread.Sleep(200);
                }
            });
            closer.Start();
            try
            {
                Plugin.HandleEvent(SettingsEvent.Click, button);
            }
            finally
            {
                done = true;
                closer.Join();
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
