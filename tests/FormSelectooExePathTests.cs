/*
 * xUnit tests that drive FormSelectooExePath from its Shown handler, clicking private buttons
 * fetched by name with Ui.Field while ShowDialog blocks; the asserts run after ShowDialog returns.
 */
using System.IO;
using System.Windows.Forms;
using ToPDFPrint;
using Xunit;

namespace Tests
{
    public class FormSelectooExePathTests
    {
        [Fact]
        public void CompleteWithoutPathAsksAndStaysOpen_CancelClosesWithCancel()
        {
            Ui.Run(() =>
            {
                using (var form = new FormSelectooExePath())
                {
                    int messages = 0;
                    bool stayedOpen = false;
                    // Shown fires once the modal form is visible, so these clicks act on the open
                    // dialog and only record values for the asserts below.
                    form.Shown += (s, e) =>
                    {
                        messages = Ui.Answering(box => Ui.Press(box, DialogResult.OK), () => Ui.Field<Button>(form, "btnOK").PerformClick());
                        stayedOpen = form.Visible;
                        Ui.Field<Button>(form, "btnCancel").PerformClick();
                    };

                    Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                    // Clicking OK with no path chosen must give 1 from Ui.Answering and leave the
                    // form visible; only Cancel then ends ShowDialog.
                    Assert.Equal(1, messages);
                    Assert.True(stayedOpen);
                }
            });
        }

        [Fact]
        public void SelectedPathClosesWithOkAndIsReturned()
        {
            // An empty soffice.exe is written first, so a real file exists at the path handed to
            // the file dialog.
            string path = Path.Combine(Path.GetTempPath(), "soffice.exe");
            File.WriteAllText(path, "");
            Ui.Run(() =>
            {
                using (var form = new FormSelectooExePath())
                {
                    form.Shown += (s, e) =>
                    {
                        Ui.Answering(dialog => Ui.ChooseFile(dialog, path), () => Ui.Field<Button>(form, "btnSelect").PerformClick());
                        Ui.Field<Button>(form, "btnOK").PerformClick();
                    };

                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                    Assert.Equal(path, form.ooExePath);
                }
            });
        }
    }
}
