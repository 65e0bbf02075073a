using System;
using System.Windows.Forms;

namespace AIWar
{
    static class Program
    {
        /// <summary>
        /// The start of the game: the GameForm constructor reads the command line itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new GameForm());
        }
    }
}
