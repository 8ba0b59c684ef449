// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word).
// It declares only the members that 001_CheckDocTrackRevisions calls, so that the program builds
// here; nothing implements them. On Windows the real interop assembly and Word take its place.
namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel
    {
        wdAlertsNone = 0,
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0,
    }

    public interface _Application
    {
        Documents Documents { get; }
        WdAlertLevel DisplayAlerts { get; set; }
        bool ScreenUpdating { get; set; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Application : _Application
    {
    }

    public interface Documents : System.Collections.IEnumerable
    {
        Document OpenNoRepairDialog(object FileName, object ConfirmConversions, object ReadOnly, object AddToRecentFiles,
            object PasswordDocument, object PasswordTemplate, object Revert, object WritePasswordDocument,
            object WritePasswordTemplate, object Format, object Encoding, object Visible, object OpenAndRepair,
            object DocumentDirection, object NoEncodingDialog, object XMLTransform);
    }

    public interface _Document
    {
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Document : _Document
    {
        string FullName { get; }
        Revisions Revisions { get; }
        void Activate();
    }

    public interface Revisions
    {
        int Count { get; }
    }
}
