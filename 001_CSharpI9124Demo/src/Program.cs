/*
 * Turns on visual styles and GDI-based text rendering, then runs a Form1 window on the message
 * loop until it closes.
 */
using System;
using System.Windows.Forms;

namespace CSharp_I_9124_Demo
{
    static class Program
    {
        /// <summary>
        /// The application's entry point.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
