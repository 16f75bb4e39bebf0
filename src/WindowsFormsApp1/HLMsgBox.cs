using System;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    class HLMsgBox
    {
        public static void ShowMsg(string title, string text)
        {
            Console.WriteLine("[" + title + "] " + text);
            MessageBox.Show(text, title);
        }
    }
}
