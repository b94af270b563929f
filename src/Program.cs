/*
 * Runs the Windows Forms message loop on a single-threaded apartment with Form1 as the main
 * window.
 */
namespace Discord_跑馬燈
{
    using System;
    using System.Windows.Forms;

    using Discord_跑馬燈.My;

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(MyProject.Forms.Form1);
        }
    }
}
