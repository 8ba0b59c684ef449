/*
 * Example entry point that opens the soffice.exe path dialog modally and prints the chosen
 * ooExePath, or 已取消 for any other result.
 */
using System;
using System.Windows.Forms;
using ToPDFPrint;

namespace ToPDFPrintExample
{
    /// <summary>
    /// Shows the soffice.exe path dialog and prints what was chosen.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            using (FormSelectooExePath form = new FormSelectooExePath())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // ooExePath is read inside the using block, before the form is disposed.
                    Console.WriteLine(form.ooExePath);
                }
                else
                {
                    Console.WriteLine("已取消");
                }
            }
        }
    }
}
