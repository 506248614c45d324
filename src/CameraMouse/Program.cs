using System;
using System.Windows.Forms;

using CameraMouse.UserInterface;

namespace CameraMouse
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            EmbeddedAssemblyLoader.Initialize();
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
