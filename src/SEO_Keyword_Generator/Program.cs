/*
 * Starts the application on an STA thread with MainForm as its main window.
 */
using System;
using System.Windows.Forms;
namespace Keyword_Scraper {
    static class Program {
        [STAThread]
        static void Main() {
            Application.Run(new MainForm());
        }
    }
}
