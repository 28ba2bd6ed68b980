/*
 * Turns on visual styles and default text rendering, then runs the main form's message loop until
 * that form closes.
 */
using System;
using System.Windows.Forms;
using Torrinex.FileSyncer.Forms;

namespace Torrinex.FileSyncer
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
