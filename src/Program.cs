/*
 * Starts the application: enables visual styles, keeps GDI text rendering as the default, then
 * runs FrmMain on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace HiNet_Test
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
