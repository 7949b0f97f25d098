using System;
using System.Windows.Forms;

namespace RecurrenceCoding
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // An exception a handler lets out is shown as .NET Framework shows it by default;
            // Mono would end the process instead.
            Application.ThreadException += (sender, e) =>
            {
                if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort)
                    Application.Exit();
            };
            Application.Run(new FrmRecurrence());
        }
    }
}
