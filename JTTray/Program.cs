/*
 * Starts the tray by running JTTrayForm's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace JTTray
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new JTTrayForm());
        }
    }
}
