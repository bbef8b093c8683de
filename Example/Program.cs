/*
 * Runs the library from a console program. It reads the account key from an environment variable
 * and writes the English baseline of a Texts object. It then opens the dialog for the language
 * named by the first argument, or French when there is none. On OK it loads the chosen language
 * into the same object and prints it, together with the saved languages. In both cases it ends by
 * encrypting the Welcome text and decrypting it again.
 */
using System;
using System.ComponentModel;
using Swiss;

namespace Example
{
    /// <summary>Does a calling program's part: sets the key, defines texts, edits and applies them.</summary>
    static class Program
    {
        private class EnvironmentAccountKey : IAccountKey
        {
            /// <summary>
            /// Yields an empty string rather than null when the variable is unset.
            /// </summary>
            public string Key { get { return Environment.GetEnvironmentVariable("TRANSLATOR_ACCOUNT_KEY") ?? string.Empty; } }
        }

        private class Texts : MsTranslationDlg.Translations
        {
            [Description("File menu")]
            public string Open = "Open {0}";

            [Description("File menu")]
            public string Save = "Save";

            [Description("Messages")]
            public string Done = "All done";

            [Description("Messages")]
            public string Welcome { get; set; } = "Welcome";
        }

        [STAThread]
        static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            MsTranslationDlg.AccountKey = new EnvironmentAccountKey();
            Texts texts = new Texts();

            using (new WaitCursor())
            {
                MsTranslationDlg.InitialTranslation(texts);
            }

            // True after OK and false after Cancel. UseLanguageCode, read below, can name a
            // different language from the one passed in, because the dialog's Use button sets it.
            if (MsTranslationDlg.Execute(texts, args.Length > 0 ? args[0] : "fr"))
            {
                MsTranslationDlg.Translate(MsTranslationDlg.UseLanguageCode, texts);
                Console.WriteLine("Texts in '{0}':", MsTranslationDlg.UseLanguageCode);
                Console.WriteLine("  Open: {0}\n  Save: {1}\n  Done: {2}\n  Welcome: {3}", texts.Open, texts.Save, texts.Done, texts.Welcome);
                Console.WriteLine("Saved languages:");
                foreach (var language in MsTranslationDlg.TranslatedLanguages)
                {
                    Console.WriteLine("  {0}: {1}", language.Key, language.Value);
                }
            }
            else
            {
                Console.WriteLine("Cancelled: nothing was saved.");
            }

            // None of the three numbers may be zero, or the assert inside EncryptIt fails, as its
            // tests show.
            using (EncryptIt cipher = new EncryptIt(new SaltAndKeys(4711, 52845, 22719)))
            {
                string encrypted = cipher.Encrypt(texts.Welcome);
                Console.WriteLine("Encrypted '{0}': {1}", texts.Welcome, encrypted);
                Console.WriteLine("Decrypted: {0}", cipher.Decrypt(encrypted));
            }
        }
    }
}
