using System;
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;
using System.IO;
using System.Threading;

namespace CheckDocTrackRevisions
{
    /// <summary>
    /// Exit codes are read by the caller: 0 (Enable) means the document has no tracked revisions, 1
    /// (Disable) means it has some.
    /// </summary>
    enum ExitCode : int
    {
        Enable = 0,
        Disable = 1,
        Exception = 2,
        FileNotFound = 3,
        InvalidArgument = 4,
        StartOk = 9
    }
    class Program
    {

        /// <summary>
        /// Word's COM objects are apartment-threaded, so Main runs in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Word.Application word;
            string fileName;
            Documents wordDocuments;
            Word.Document wordDocument;
            int number_of_revisions;
            object oMissing;
            object oSaveChanges;

            /* Try to get active MS-Word instance */
            try
            {
                // This throws when no Word instance is running, which sends control to the branch
                // that starts a new one.
                word = (Application)Marshal.GetActiveObject("Word.Application");
            }
            /* if no instance */
            catch (Exception)
            {
                int retry = 10;

                /* Start a new MS-Word instance */
                Type wordType = Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046"));
                word = (Application)Activator.CreateInstance(wordType);

                /* Let Word not show any alert */
                word.DisplayAlerts = WdAlertLevel.wdAlertsNone;

                /* retry while error or too much retry */
                while (retry > 0)
                {
                    // Setting ScreenUpdating is retried on COMException up to 10 times, 500 ms
                    // apart, so a new Word instance gets about 5 seconds to become usable.
                    try
                    {
                        word.ScreenUpdating = false;

                        /* we are ok, let's go */
                        break;
                    }

                    catch (COMException)
                    {
                        retry--;
                        Thread.Sleep(500);
                    }
                }

                /* if we retried too much, say it */
                if (retry == 0)
                {
                    /* cleanup */
                    releaseCOMObject(word);

                    /* set exit code and quit */
                    Environment.Exit((int)ExitCode.Exception);
                }

            }

            /* if no argument, do nothing */
            if (args.Length == 0)
            {
                // Called with no argument, this only makes sure Word is running and exits with 9.
                Environment.Exit((int)ExitCode.StartOk);
            }

            /* args[0] shall be the doc file name */
            fileName = args[0];

            /* is file doesn't exist, quit with error */
            if (!File.Exists(args[0]))
            {
                Environment.Exit((int)ExitCode.FileNotFound);
            }

            wordDocuments = word.Documents;
            wordDocument = null;

            /* a document the user already has open in this Word instance stays open */
            bool alreadyOpen = false;
            foreach (Word.Document openDocument in wordDocuments)
            {
                alreadyOpen |= string.Equals(openDocument.FullName, Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase);
            }

            try
            {
                /* open document read-only */
                wordDocument = wordDocuments.OpenNoRepairDialog(fileName, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }

            /* something wrong */
            catch (COMException)
            {
                // The document never opened, so there is nothing to close.
                Environment.Exit((int)ExitCode.Exception);
            }

            /* set the document active just to be sure */
            wordDocument.Activate();


            /* get number of revisions */
            number_of_revisions = 0;
            try
            {
                // If reading the count fails, it stays 0 and the exit code is Enable.
                number_of_revisions = wordDocument.Revisions.Count;
            }
            catch (Exception)
            {

            }



            /* close document, unless it was open before */
            oMissing = System.Reflection.Missing.Value;
            // Closing without saving leaves the file unchanged and raises no save prompt.
            oSaveChanges = WdSaveOptions.wdDoNotSaveChanges;
            if (!alreadyOpen)
                ((_Document)wordDocument).Close(ref oSaveChanges, ref oMissing, ref oMissing);

            /* cleanup */
            releaseCOMObject(wordDocument);
            // The application object is neither released nor quit, so Word stays running after
            // exit.
            releaseCOMObject(wordDocuments);

            Environment.Exit(number_of_revisions != 0 ? ((int)ExitCode.Disable) : ((int)ExitCode.Enable));

        }


        /// <summary>
        /// release a Microsoft Word object
        /// </summary>
        /// <param name="obj">the word object</param>
        protected static void releaseCOMObject(object obj)
        {
            try
            {
                if ((obj != null) && (Marshal.IsComObject(obj)))
                    Marshal.FinalReleaseComObject(obj);
            }
            catch { }
            finally
            {
                obj = null;
            }
        }


        private static bool closeWordApplication(Microsoft.Office.Interop.Word.Application word)
        {
            object saveChanges = Type.Missing;
            int retry = 20;

            // The post-decrement allows exactly 20 attempts, about 10 seconds, before returning
            // false.
            while (retry-- > 0)
            {
                try
                {
                    ((_Application)word).Quit(ref saveChanges, ref saveChanges, ref saveChanges);
                    return true;
                }
                catch (COMException)
                {
                    Thread.Sleep(500);
                }
            }
            return false;
        }
    }
}
