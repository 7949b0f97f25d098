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
            Application.Run(new FrmRecurrence());
        }
    }
}
