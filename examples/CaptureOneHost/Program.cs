// The host's part of Capture One and no more: creates the plug-in, prints its panel and takes
// typed commands: show, set <id> <value>, click <id>, quit.
using System;
using System.Linq;
using PhaseOne.Plugin;

namespace CaptureOneHost
{
    public static class Program
    {
        public static void Main()
        {
            var plugin = new FenteLix.FenteLix();
            Item[] panel = Show(plugin);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3);
                if (words[0] == "show")
                {
                    panel = Show(plugin);
                }
                else if (words[0] == "set" && words.Length == 3)
                {
                    plugin.UpdateSettings(words[1], words[2]);
                }
                else if (words[0] == "click" && words.Length == 2 && panel.OfType<ButtonItem>().Any(b => b.Id == words[1]))
                {
                    plugin.HandleEvent(SettingsEvent.Click, panel.OfType<ButtonItem>().First(b => b.Id == words[1]));
                }
                else
                {
                    Console.WriteLine("commands: show | set <id> <value> | click <button id> | quit");
                }
            }
        }

        private static Item[] Show(FenteLix.FenteLix plugin)
        {
            Item[] items = plugin.GetSettings().SelectMany(g => g.Elements).OfType<Item>().ToArray();
            foreach (Item item in items)
            {
                string value = (item as LabelItem)?.Value ?? (item as ListItem)?.Value?.Title ?? "";
                Console.WriteLine("[" + item.GetType().Name + "] " + item.Id + " | " + item.Title + " | " + value);
                foreach (ListOption option in (item as ListItem)?.Options ?? new ListOption[0])
                {
                    Console.WriteLine("    option: " + option.Title);
                }
            }
            return items;
        }
    }
}
