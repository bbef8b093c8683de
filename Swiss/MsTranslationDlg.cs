/*
 * Provides a modal WinForms dialog for editing UI string translations kept as one .resource file
 * per language in the user's application-data folder, along with static helpers that create the
 * baseline English file and apply a language's file to a Translations object. Translations exposes
 * its strings as public fields and properties. InitialTranslation writes them by reflection to the
 * 'en' file, and Translate reads a language file back through TranslateMember. The dialog lists
 * each described member with its 'en' text and its target-language text. The user can edit the
 * third column in an overlaid TextBox or ask the translator service for proposals, and on OK
 * SaveTranslation writes that column. The static AccountKey and AvailableLanguages are shared by
 * every dialog; a missing key is replaced by a DummyAccountKey marker, which stops the language
 * list from being fetched afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data.Services.Client;


using Microsoft;
using ListViewItem = System.Windows.Forms.ListViewItem;
using System.Globalization;
#pragma warning disable 618, 612

namespace Swiss
{
	/// <summary>
	/// Modal translation editor. It implements IDisposable explicitly, and that interface call is
	/// forwarded to Form.Dispose.
	/// </summary>
	public class MsTranslationDlg : System.Windows.Forms.Form, IDisposable
	{

        #region Translations class

        /// <summary>
        /// Holds the translatable texts as public string fields and properties. Every lookup here
        /// reflects on GetType(), so the members of the runtime type are the ones read, written and
        /// listed.
        /// </summary>
        public class Translations
        {
            private System.Globalization.CultureInfo currentCultureInfo;

            private System.Globalization.RegionInfo currentRegionInfo;

            public Translations()
            {
            }

            /// <summary>
            /// Being internal, this property is not returned by the public-only GetProperties() and
            /// GetProperty() calls, so it is never written to, read from or matched against a
            /// resource entry.
            /// </summary>
            internal System.Globalization.CultureInfo CurrentCultureInfo
            {
                get { return currentCultureInfo; }
                set { currentCultureInfo = value; }
            }

            internal System.Globalization.RegionInfo CurrentRegionInfo
            {
                get { return currentRegionInfo; }
                set { currentRegionInfo = value; }
            }

            /// <summary>
            /// Set the text on a control and return the change in size/position of the control.
            /// </summary>
            /// <param name="c">Control being updated</param>
            /// <param name="text">Text to apply to the control</param>
            /// <returns>return Change in size/position of control Left, Top, Width, Height</returns>
            public Rectangle SetText(Control c, string text)
            {
                // Reads Bounds, sets Text and reads Bounds again, so a control that resizes itself
                // when its text changes reports that growth. For example, a label whose width goes
                // from 40 to 55 returns (0, 0, 15, 0).
                Rectangle old = (Rectangle)c.GetType().GetProperty("Bounds").GetValue(c, null);
                c.GetType().GetProperty("Text").SetValue(c, text, null);
                Rectangle r = (Rectangle)c.GetType().GetProperty("Bounds").GetValue(c, null);

                return new Rectangle(r.Left - old.Left,
                                     r.Top - old.Top,
                                     r.Width - old.Width,
                                     r.Height - old.Height);
            }



            /// <summary>
            /// A public property named Key is tried first, then a public field of that name. Only
            /// TargetInvocationException from a property setter is caught and logged. A key that
            /// matches neither is only logged, so stale entries in a resource file have no effect.
            /// </summary>
            internal void TranslateMember(string Key, string Value)
            {
                PropertyInfo p = this.GetType().GetProperty(Key);
                if (p != null)
                {
                    try
                    {
                        p.SetValue(this, Value, null);
                    }
                    catch (TargetInvocationException)
                    {
                        Debug.Print("Error Setting Translation '{0}' for '{1}'.", Value, p.Name);
                    }
                }
                else
                {
                    FieldInfo f = this.GetType().GetField(Key);
                    if (f != null)
                    {
                        f.SetValue(this, Value);
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(string.Format("Translation property or field not found: {0}", Key));
                    }
                }
            }
        }

        #endregion

        #region Class Statics

        /// <summary>
        /// Marker key installed when no key was set. The code tests for it with 'is' to skip
        /// fetching the language list from the service.
        /// </summary>
        private class DummyAccountKey : IAccountKey 
        { 
            public string Key { get { return string.Empty; } } 
        }

        /// <summary>
        /// ComboBox entry that pairs a display name with a language code. ToString returns the
        /// name, so the ComboBox shows and sorts items by it, while Value carries the code used for
        /// file names and lookups.
        /// </summary>
        private class LanguageComboBoxItem
        {
            public string Name;
            public string Value;

            public LanguageComboBoxItem(string Name, string Value)
            {
                this.Name = Name;
                this.Value = Value;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Backing store for AccountKey, shared by every dialog instance.
        /// </summary>
        private static IAccountKey accountKey;

        /// <summary>
        /// Service root used by both SetAvailableLanguages and Suggest.
        /// </summary>
        private static readonly Uri serviceRootUri = new Uri("https://api.datamarket.azure.com/Bing/MicrosoftTranslator/");

        #endregion

        #region Controls

        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.ComboBox languageSelector;
        private System.Windows.Forms.ListView TranslationView;
        private System.Windows.Forms.ColumnHeader idHeader;
        private System.Windows.Forms.ColumnHeader fromHeader;
        private System.Windows.Forms.ColumnHeader toHeader;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem proposeTranslationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem proposeAllToolStripMenuItem;
        private System.Windows.Forms.Button UseBtn;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem cancelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearTranslationsToolStripMenuItem;
        /// <summary>
        /// The single in-place editor, created in the constructor rather than in
        /// InitializeComponent and parented to TranslationView when the form is shown. Its Tag
        /// holds the subitem being edited, or null when nothing should be committed.
        /// </summary>
        private TextBox textBox;
        #endregion

        #region Static properties

        /// <summary>
        /// Details of the availability of the MS Translator interface
        /// </summary>
        public static IAccountKey AccountKey
        {
            get
            {
                return accountKey;
            }
            // Setting the key does not refresh AvailableLanguages. The list is fetched by the next
            // dialog constructor or by TranslatedLanguages.
            set
            {
                accountKey = value;
            }
        }

        /// <summary>
        /// Maps translator language codes to display names. It stays null until a dialog is
        /// constructed or SetAvailableLanguages runs, and it is shared by all dialogs.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> AvailableLanguages { get; private set; }

        /// <summary>
        /// Every resource file path is built from this folder under the roaming application-data
        /// directory, named after Application.ProductName. The folder is created on the first read
        /// that finds it missing.
        /// </summary>
        public static string ResourcePath
        {
            get
            {

                // Holds the executable's directory only so a fallback name can be taken from its
                // last segment when ProductName is empty; it is then replaced by the
                // application-data path.
                string resourcePath = Path.GetDirectoryName(Application.ExecutablePath);
                string appData = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string name = Application.ProductName;

                if (string.IsNullOrEmpty(name))
                {
                    string[] parts = resourcePath.Split(Path.DirectorySeparatorChar);
                    name = Path.ChangeExtension(parts[parts.Length - 1], "");
                }

                resourcePath = Path.Combine(appData, name);
                if (!(Directory.Exists(resourcePath)))
                {
                    Directory.CreateDirectory(resourcePath);
                }

                return resourcePath;
            }
        }



        /// <summary>
        /// Construct a dictionary of the available translated languages (always includes 'en')
        /// and their corresponding names.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> TranslatedLanguages
        {
            // Scans ResourcePath for files named '<exe name>.*.resource' and takes the middle part
            // as the code, so 'Editor.fr.resource' yields 'fr'. Each code is named from
            // AvailableLanguages, or by the code itself when the service does not list it.
            get
            {
                System.Collections.Generic.Dictionary<string, string> d;

                // If the dictionary of all languages is missing, add them.
                if ((AvailableLanguages == null || AvailableLanguages.Count == 0) && !(AccountKey is DummyAccountKey))
                {
                    // Filling the dictionary needs the translator service and a set AccountKey. It
                    // is not asked once a dialog was opened without a key.
                    SetAvailableLanguages();
                }

                d = new System.Collections.Generic.Dictionary<string, string>();

                // There should always be an 'en' file.
                foreach (var filename in Directory.EnumerateFiles(ResourcePath,
                                                        string.Format("{0}.{1}.resource",
                                                            Path.GetFileNameWithoutExtension(Application.ExecutablePath), 
                                                            "*")))

                {
                    // .\langresx.en.resource
                    string extension = Path.GetExtension(filename);
                    // Rechecks the extension case-insensitively, so only names that end exactly in
                    // '.resource' are taken.
                    if (extension.Equals(".resource", StringComparison.OrdinalIgnoreCase))
                    {
                        string filenameLanguage = Path.GetFileNameWithoutExtension(filename);
                        // Get the two letter code from the file name, if it is there
                        // files will be in the form:- langresx.xx.resource
                        filenameLanguage = filenameLanguage.Replace(Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".", "");
                        // Both a service code such as 'fr' and a local-only code such as 'x-test'
                        // end up in the result; only the display name differs.
                        if (AvailableLanguages.ContainsKey(filenameLanguage))
                        {
                            d.Add(filenameLanguage, AvailableLanguages[filenameLanguage]);
                        }
                        else
                        {
                            d.Add(filenameLanguage, filenameLanguage);
                        }

                    }
                }
                return d;
            }
        }

        /// <summary>
        /// Language code chosen by the user with the "Set language" button.
        /// </summary>
        public static string UseLanguageCode { get; set; }

        #endregion

        #region Instance properties

        /// <summary>
        /// True when the translator list holds the full code or its part before the first hyphen.
        /// For example, 'zh-CN' counts as supported if either 'zh-CN' or 'zh' is listed.
        /// </summary>
        private bool IsActiveLanguageSupported
        {
            get
            {
                string l = ActiveLanguage;
                if (l.Contains('-'))
                {
                    l = l.Remove(l.IndexOf('-'));
                }
                return AvailableLanguages.ContainsKey(ActiveLanguage) || AvailableLanguages.ContainsKey(l);
            }
        }

        /// <summary>
        /// The current language of translation; 'en' represents the current UI (default => initial => baseline language).
        /// </summary>
        private string ActiveLanguage { get; set; }

        /// <summary>
        /// The current language name of translation text - if the language is not available by Microsoft Translation,
        /// then return ""
        /// </summary>
        private string ActiveLanguageName
        {
            // Returns a language code, not a display name: the full ActiveLanguage if it is
            // listed, otherwise its prefix before '-', otherwise an empty string. For example,
            // 'pt-BR' with only 'pt' listed gives 'pt'.
            get
            {
                // 'zh-CN', 'zh-v2'
                string l = ActiveLanguage;

                if (l.Contains('-'))
                {
                    l = l.Remove(l.IndexOf('-'));
                }

                if (AvailableLanguages.ContainsKey(ActiveLanguage))
                {
                    return ActiveLanguage;
                }
                else if (AvailableLanguages.ContainsKey(l))
                {
                    return l;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The object whose members become the list rows. It must be set before LoadTranslation
        /// reflects on it.
        /// </summary>
        private Translations Translation { get; set; }

        #endregion

        #region Displaying and populating controls.


        /// <summary>
        /// Show the translation dialog.
        /// </summary>
        /// <param name="Translations">Translations being edited</param>
        /// <param name="TranslateTo">Language to translate to</param>
        /// <returns>True if OK; False if cancelled</returns>
        public static bool Execute(Translations Translations, string TranslateTo)
        {
            // SaveTranslation runs inside the using block, because it needs the dialog's list
            // still populated. It saves under ActiveLanguage, which differs from TranslateTo if
            // the user picked another language in the selector.
            using (MsTranslationDlg d = new MsTranslationDlg(Translations, TranslateTo))
            {

                if (d.ShowDialog() == DialogResult.OK)
                {
                    d.SaveTranslation(d.ActiveLanguage);
                }
                else
                {
                    return false;
                }
            }

            return true;


        }

        /// <summary>
        /// Writes the baseline 'en' file only when it does not already exist, so an existing file
        /// is never overwritten. Each public field and property with a non-null value is stored as
        /// a string under its member name, and null members are skipped. Unlike LoadTranslation,
        /// this does not filter on DescriptionAttribute.
        /// </summary>
        public static void InitialTranslation(Translations Translations)
        {
            if (Translations != null)
            {
                string translationFile = Path.Combine(ResourcePath,
                    string.Format("{0}.{1}.resource",
                                   Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                                   "en"));
                if (!File.Exists(translationFile))
                {
                    Debug.WriteLine("Creating initial translation: " + translationFile);
                    ResourceWriter rw = new ResourceWriter(translationFile);
                    for (int i = 0; i < Translations.GetType().GetFields().Length; i++)
                    {
                        FieldInfo fi = Translations.GetType().GetFields()[i];
                        if (fi.GetValue(Translations) != null)
                        {
                            rw.AddResource(fi.Name, fi.GetValue(Translations).ToString());
                        }
                        else
                        {
                            Debug.WriteLine(string.Format("Field {0} is null", fi.Name));
                        }
                    }
                    for (int i = 0; i < Translations.GetType().GetProperties().Length; i++)
                    {
                        PropertyInfo pi = Translations.GetType().GetProperties()[i];
                        if (pi.GetValue(Translations, null) != null)
                        {
                            rw.AddResource(pi.Name, pi.GetValue(Translations, null).ToString());
                        }
                        else
                        {
                            Debug.WriteLine(string.Format("Property {0} is null", pi.Name));
                        }
                    }
                    // Close generates the resource file; entries added before it are not written
                    // until this call.
                    rw.Close();
                }
            }
        }

        /// <summary>
        /// Translate the members from the current translation file.
        /// </summary>
        public static bool Translate(string TranslatingTo, Translations f)
        {
            // Applies every entry of the language's file to f through TranslateMember; for
            // example, Translate("de", t) reads '<exe name>.de.resource'. When the file is missing
            // it returns false without touching f.
            string rwFile = GetResourceFileName(TranslatingTo);

            if (File.Exists(rwFile))
            {
                ResourceReader rr = new ResourceReader(rwFile);
                foreach (DictionaryEntry de in rr)
                {
                    string member = (string)de.Key;
                    f.TranslateMember(member, (string)de.Value);
                }
                rr.Close();
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The explicit interface call goes to Component.Dispose(), which runs the Dispose(bool)
        /// override below.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }


        #region Initialisation


        /// <summary>
        /// For an executable 'Editor.exe' and TranslateTo 'fr', this gives
        /// '&lt;ResourcePath&gt;\Editor.fr.resource'.
        /// </summary>
        private static string GetResourceFileName(string TranslateTo)
        {
            return Path.Combine(ResourcePath,
                string.Format("{0}.{1}.resource",
                               Path.GetFileNameWithoutExtension(Application.ExecutablePath),
                               TranslateTo));
        }


        #endregion
        /// <summary>
        /// Load the languages available on Microsoft Translate into a dictionary
        /// </summary>
        static void SetAvailableLanguages()
        {

            // An existing dictionary is cleared in place rather than replaced, so it is emptied
            // for every reader before the service is called. If the call throws, the list stays
            // empty.
            if (AvailableLanguages == null)
            {
                AvailableLanguages = new System.Collections.Generic.Dictionary<string, string>();
            }
            else
            {
                AvailableLanguages.Clear();
            }
            TranslatorContainer svc = new TranslatorContainer(serviceRootUri);
            // The same key is passed as both user name and password, and the query then runs
            // synchronously on the calling thread.
            svc.Credentials = new NetworkCredential(AccountKey.Key, AccountKey.Key);
            var query = svc.GetLanguagesForTranslation();
            var languagesResult = query.Execute().ToArray();

            // Construct the drop down list of cultures
            System.Globalization.CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.NeutralCultures);

            // foreach language in service, find a suitable description
            foreach (var l in languagesResult)
            {
                var found = false;
                // Each service code takes the DisplayName of the first neutral culture with the
                // same two-letter ISO name. A code with no such culture, for example one
                // containing a hyphen, is named by the code itself.
                foreach (var c in cultures)
                {
                    if (c.TwoLetterISOLanguageName.Equals(l.Code))
                    {
                        AvailableLanguages.Add(l.Code, c.DisplayName);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    AvailableLanguages.Add(l.Code, l.Code);
                }
            }

        }

        /// <summary>
        /// Builds the controls, settles the language list and fills the selector. Used alone, it
        /// loads no rows, because Translation is still unset.
        /// </summary>
        public MsTranslationDlg()
            : base()
        {
            InitializeComponent();



            // With no key set the service is not queried, in this or a later dialog. AddLocales
            // then uses AvailableLanguages as an earlier call left it, or empty.
            if (AccountKey == null || AccountKey is DummyAccountKey)
            {
                AccountKey = new DummyAccountKey();
                AvailableLanguages = AvailableLanguages ?? new System.Collections.Generic.Dictionary<string, string>();
            }
            else
            {
                SetAvailableLanguages();
            }

            // AcceptsReturn routes Enter to the box instead of the form's AcceptButton, so
            // textBox_KeyUp ends the edit rather than the dialog closing. Leave commits the edit
            // when focus moves elsewhere.
            textBox = new TextBox();
            textBox.Hide();
            textBox.AcceptsReturn = true;
            textBox.AcceptsTab = true;
            textBox.Leave += new System.EventHandler(textBox_Leave);
            textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBox_KeyPress);
            textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(textBox_KeyDown);
            textBox.KeyUp += new System.Windows.Forms.KeyEventHandler(textBox_KeyUp);

            // Fills the selector before the two-argument constructor's SetLanguage searches it.
            AddLocales();

        }

        /// <summary>
        /// Create new translation from an actual set of String Resource items.
        /// </summary>
        /// <param name="Translation"></param>
        /// <param name="TranslateTo"></param>
        public MsTranslationDlg(Translations Translation, string TranslateTo)
            : this()
        {
            // The order matters: Translation must be set before LoadTranslation reflects on it.
            // Selecting the item in SetLanguage already raises SelectedIndexChanged, which loads
            // the list and enables Set language; the explicit LoadTranslation also covers a
            // TranslateTo that is absent from the selector.
            this.Translation = Translation;
            
            SetLanguage(TranslateTo);
            LoadTranslation(TranslateTo);

            // Presets the chosen code to the opening language, so the caller sees it even if Set
            // language is never pressed.
            MsTranslationDlg.UseLanguageCode = this.ActiveLanguage;
            Translation.CurrentCultureInfo = System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(TranslateTo);
            // A RegionInfo is built only for a specific culture such as 'fr-CA'; a neutral culture
            // such as 'fr' has no region and would make the RegionInfo constructor throw.
            if (!Translation.CurrentCultureInfo.IsNeutralCulture)
            {
                Translation.CurrentRegionInfo = new System.Globalization.RegionInfo(Translation.CurrentCultureInfo.LCID);
            }
        }



        private void SetLanguage(string TranslateTo)
        {
            ActiveLanguage = TranslateTo;

            // Stays 'none' when no selector item has this code, for example when the language list
            // is empty.
            statusLabel.Text = "none";
            foreach (var l in languageSelector.Items)
            {
                LanguageComboBoxItem languageItem = (LanguageComboBoxItem)l;
                if (languageItem.Value.Equals(ActiveLanguage))
                {
                    languageSelector.SelectedItem = l;
                    // Check that MT works for this language
                    if (IsActiveLanguageSupported)
                    {
                        // For 'zh-CN' with only 'zh' listed, this shows 'zh-CN | Microsoft
                        // Translate available for: zh'.
                        statusLabel.Text = languageItem.Value + " | Microsoft Translate available for: " +  ActiveLanguageName;
                    }
                    else
                    {
                        statusLabel.Text = languageItem.Value + " | Microsoft Translate unavailable";
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the whole file for the language with the list's String Id and Translated Text
        /// pairs, including empty translations. Entries in the old file that are not in the list
        /// are dropped.
        /// </summary>
        private void SaveTranslation(string TranslateTo)
        {
            ActiveLanguage = TranslateTo;

            string rwFile = GetResourceFileName(TranslateTo);
            Debug.WriteLine("Saving translation: " + rwFile);
            ResourceWriter rw = new ResourceWriter(rwFile);
            foreach (ListViewItem lvi in TranslationView.Items)
            {
                rw.AddResource(lvi.Text, lvi.SubItems[2].Text);
            }
            rw.Close();
        }

        /// <summary>
        /// Rebuilds the list in three passes. First, members of Translation that carry a
        /// DescriptionAttribute are added, grouped by its text, with their current value as
        /// Original Text. Next, the 'en' file overwrites Original Text by key. Last, the active
        /// language's file fills Translated Text. Keys found only in a file get a row in group
        /// 'None'.
        /// </summary>
        private void LoadTranslation(string TranslatingTo)
        {
            string rwFile = string.Empty;

            ActiveLanguage = TranslatingTo;

            // Assuming the translation is being based off default => initial => baseline language,
            // read that first!

            TranslationView.Items.Clear();
            TranslationView.Groups.Clear();

            // Members without a DescriptionAttribute are skipped, so only described members are
            // shown and saved.
            for (int i = 0; i < Translation.GetType().GetFields().Length; i++)
            {
                FieldInfo fi = Translation.GetType().GetFields()[i];
                string group = "None";
                DescriptionAttribute[] atts = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (atts.Length > 0)
                {
                    group = atts[0].Description;

                }
                else
                {
                    continue;
                }

                var key = fi.Name;
                var value = fi.GetValue(Translation).ToString();

                AddTranslationItem(key, value, group);
            }
            for (int i = 0; i < Translation.GetType().GetProperties().Length; i++)
            {
                PropertyInfo pi = Translation.GetType().GetProperties()[i];
                string group = "None";
                DescriptionAttribute[] atts = (DescriptionAttribute[])pi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (atts.Length > 0)
                {
                    group = atts[0].Description;

                }
                else
                {
                    continue;
                }
                var key = pi.Name;
                var value = pi.GetValue(Translation, null).ToString();

                AddTranslationItem(key, value, group);

            }


            // Add the default language

            rwFile = GetResourceFileName("en");
            if (File.Exists(rwFile))
            {
                Debug.WriteLine("Loading default translation: " + rwFile);

                // Create the translation items.

                ResourceReader rr = new ResourceReader(rwFile);

                foreach (DictionaryEntry f in rr)
                {
                    var key = (string)f.Key;
                    var value = (string)f.Value;


                    // Search for and update the item - should be an insert.
                    string group = "None";

                    // Add (and reorganize) new items (assuming that files should be 100%)

                    int i = TranslationView.Items.IndexOfKey(key);
                    // IndexOfKey finds the row because AddTranslationItem sets each item's Name to
                    // its key. A key missing from Translation gets a new row with placeholder
                    // text, which the next line replaces.
                    if (i == -1)
                    {
                        i = AddTranslationItem(key, "**Error**", group);
                    }

                    TranslationView.Items[i].SubItems[1].Text = value;
                }

                rr.Close();
            }
            else
            {
                Debug.WriteLine("Missing translation: " + rwFile);
            }
            TranslationView.Update();

            // When ActiveLanguage is 'en', the same file fills both text columns.
            rwFile = GetResourceFileName(ActiveLanguage);
            if (File.Exists(rwFile))
            {
                Debug.WriteLine("Loading requested translation: " + rwFile);
                ResourceReader rr = new ResourceReader(rwFile);

                foreach (DictionaryEntry f in rr)
                {
                    var key = (string)f.Key;
                    var value = (string)f.Value;

                    string group = "None";

                    int i = TranslationView.Items.IndexOfKey(key);
                    if (i == -1)
                    {
                        // A key known only to the target language's file keeps '**Error**' as its
                        // Original Text, because the 'en' pass has already run.
                        i = AddTranslationItem(key, "**Error**", group);
                    }

                    TranslationView.Items[i].SubItems[2].Text = value;
                }

                rr.Close();
            }
            else
            {
                Debug.WriteLine("Missing translation: " + rwFile);
            }


            // The special width -2 asks the ListView to auto-size the String Id column with its
            // header taken into account.
            TranslationView.Columns[0].Width = -2;

            // Colors every row by its placeholder check once both columns are filled.
            CheckItems();
        }



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// textBox is not in components; once Shown parents it to TranslationView, it is
			// disposed with that control's children.
			if( disposing )
			{

				if( components != null ) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}


        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.OKBtn = new System.Windows.Forms.Button();
            this.languageSelector = new System.Windows.Forms.ComboBox();
            this.TranslationView = new System.Windows.Forms.ListView();
            this.idHeader = new System.Windows.Forms.ColumnHeader();
            this.fromHeader = new System.Windows.Forms.ColumnHeader();
            this.toHeader = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.proposeTranslationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.proposeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.clearTranslationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UseBtn = new System.Windows.Forms.Button();
            this.statusLabel = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(346, 231);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 5;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // OKBtn
            // 
            this.OKBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKBtn.Location = new System.Drawing.Point(427, 231);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new System.Drawing.Size(75, 23);
            this.OKBtn.TabIndex = 6;
            this.OKBtn.Text = "OK";
            this.OKBtn.UseVisualStyleBackColor = true;
            // 
            // languageSelector
            // 
            this.languageSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.languageSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageSelector.FormattingEnabled = true;
            this.languageSelector.Location = new System.Drawing.Point(13, 13);
            this.languageSelector.Name = "languageSelector";
            this.languageSelector.Size = new System.Drawing.Size(381, 21);
            this.languageSelector.TabIndex = 2;
            this.languageSelector.SelectedIndexChanged += new System.EventHandler(this.languageSelector_SelectedIndexChanged);
            // 
            // TranslationView
            // 
            this.TranslationView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.TranslationView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TranslationView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idHeader,
            this.fromHeader,
            this.toHeader});
            this.TranslationView.ContextMenuStrip = this.contextMenuStrip1;
            this.TranslationView.FullRowSelect = true;
            this.TranslationView.GridLines = true;
            this.TranslationView.HideSelection = false;
            this.TranslationView.Location = new System.Drawing.Point(13, 41);
            this.TranslationView.MultiSelect = false;
            this.TranslationView.Name = "TranslationView";
            this.TranslationView.Size = new System.Drawing.Size(489, 184);
            this.TranslationView.TabIndex = 1;
            this.TranslationView.UseCompatibleStateImageBehavior = false;
            this.TranslationView.View = System.Windows.Forms.View.Details;
            this.TranslationView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TranslationView_KeyUp);
            this.TranslationView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TranslationView_MouseDoubleClick);
            // 
            // idHeader
            // 
            this.idHeader.Text = "String Id";
            // 
            // fromHeader
            // 
            this.fromHeader.Text = "Original Text";
            this.fromHeader.Width = 190;
            // 
            // toHeader
            // 
            this.toHeader.Text = "Translated Text";
            this.toHeader.Width = 143;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.proposeTranslationToolStripMenuItem,
            this.proposeAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.clearTranslationsToolStripMenuItem,
            this.toolStripSeparator2,
            this.cancelToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(180, 126);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // proposeTranslationToolStripMenuItem
            // 
            this.proposeTranslationToolStripMenuItem.Name = "proposeTranslationToolStripMenuItem";
            this.proposeTranslationToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.proposeTranslationToolStripMenuItem.Text = "Propose Translation";
            this.proposeTranslationToolStripMenuItem.Click += new System.EventHandler(this.proposeTranslationToolStripMenuItem_Click);
            // 
            // proposeAllToolStripMenuItem
            // 
            this.proposeAllToolStripMenuItem.Name = "proposeAllToolStripMenuItem";
            this.proposeAllToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.proposeAllToolStripMenuItem.Text = "Propose All";
            this.proposeAllToolStripMenuItem.Click += new System.EventHandler(this.proposeAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(176, 6);
            // 
            // clearTranslationsToolStripMenuItem
            // 
            this.clearTranslationsToolStripMenuItem.Name = "clearTranslationsToolStripMenuItem";
            this.clearTranslationsToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.clearTranslationsToolStripMenuItem.Text = "Clear Translations";
            this.clearTranslationsToolStripMenuItem.Click += new System.EventHandler(this.clearTranslationsMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(176, 6);
            // 
            // cancelToolStripMenuItem
            // 
            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            this.cancelToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.cancelToolStripMenuItem.Text = "Cancel";
            // 
            // UseBtn
            // 
            this.UseBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UseBtn.Enabled = false;
            this.UseBtn.Location = new System.Drawing.Point(400, 11);
            this.UseBtn.Name = "UseBtn";
            this.UseBtn.Size = new System.Drawing.Size(102, 23);
            this.UseBtn.TabIndex = 3;
            this.UseBtn.Text = "Set language";
            this.UseBtn.UseVisualStyleBackColor = true;
            this.UseBtn.Click += new System.EventHandler(this.UseBtn_Click);
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(13, 240);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(35, 13);
            this.statusLabel.TabIndex = 7;
            this.statusLabel.Text = "label1";
            // 
            // MsTranslationDlg
            // 
            this.AcceptButton = this.OKBtn;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(510, 266);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.TranslationView);
            this.Controls.Add(this.UseBtn);
            this.Controls.Add(this.languageSelector);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.CancelBtn);
            this.Name = "MsTranslationDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Translation";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MsTranslationDlg_FormClosing);
            this.Shown += new System.EventHandler(this.MsTranslationDlg_Shown);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

        #endregion

        #region Main form code
        /// <summary>
        /// Owns contextMenuStrip1, which InitializeComponent creates with this container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Stores the selected code in the static UseLanguageCode for the caller to read after the
        /// dialog closes; no file is written here.
        /// </summary>
        private void UseBtn_Click(object sender, EventArgs e)
        {
            // If OK is chosen, then we may want to translate, so save that placeholder.
            UseLanguageCode = ((LanguageComboBoxItem)languageSelector.SelectedItem).Value;
            // Stays disabled until the selection changes again.
            UseBtn.Enabled = false;
        }

        /// <summary>
        /// Propose translations from Microsoft Translate for all items that have no translation yet.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void proposeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Proposes only for rows whose Translated Text is empty, making one synchronous
            // service call per row on the UI thread.
            foreach (ListViewItem lvi in TranslationView.Items)
            {
                // Rows built by AddTranslationItem always have three subitems: key, original and
                // translation.
                if (lvi.SubItems.Count == 3 && string.IsNullOrEmpty(lvi.SubItems[2].Text))
                {
                    TranslateItem(lvi);
                }
            }
        }

        /// <summary>
        /// MultiSelect is false, so at most one row is selected. Its existing translation is
        /// replaced by the proposal.
        /// </summary>
        private void proposeTranslationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Act on the focused item (viz. the selected item) on the context menu
            if (TranslationView.SelectedItems.Count != 0)
            {
                TranslateItem(TranslationView.SelectedItems[0]);
            }
        }

        private void clearTranslationsMenuItem_Click(object sender, EventArgs e)
        {
            // Only the text is emptied; row colors from the last check stay until another check
            // runs.
            foreach (ListViewItem lvi in TranslationView.Items)
            {
                if (lvi.SubItems.Count == 3 && !string.IsNullOrEmpty(lvi.SubItems[2].Text))
                {
                    lvi.SubItems[2].Text = string.Empty;
                }
            }
        }

        #region Suggesting translations

        /// <summary>
        /// Translation to TranslatingTo from "en" if they are different.  Otherwise return "value".
        /// </summary>
        /// <param name="TranslatingTo">Active language</param>
        /// <param name="value">String to be translated</param>
        /// <returns></returns>
        private string Suggest(string TranslatingTo, string value)
        {
            // Sends value to the service from 'en' into the code cut at its first hyphen, so
            // 'fr-CA' is requested as 'fr'. Any exception, or an empty result, returns value
            // unchanged, so a failed proposal copies the original text into the Translated column.
            string result = value;


            TranslatorContainer svc = new TranslatorContainer(serviceRootUri);
            svc.Credentials = new NetworkCredential(AccountKey.Key, AccountKey.Key);

            // Get the two letter ISO language name associated with the translation.
            var languageTo = TranslatingTo.IndexOf('-') == -1 ?
                                TranslatingTo :
                                TranslatingTo.Substring(0, TranslatingTo.IndexOf('-'));


            var languageFrom = "en";
            try
            {
                var query = svc.Translate(value, languageTo, languageFrom);
                var translated = query.Execute().ToList();

                if (translated.Count > 0)
                {
                    result = translated.First().Text;
                }
            }
            catch
            {
                // on failure the existing 'value' is returned
            }

            return result;

        }

        private void TranslateItem(ListViewItem lvi)
        {
            if (lvi != null && lvi.SubItems.Count == 3)
            {
                // Translate the 2nd subitem, into the 3rd subitem.
                lvi.SubItems[2].Text = Suggest(ActiveLanguage, lvi.SubItems[1].Text);
                // Widens the translation column to fit the new text, then rechecks this row's
                // placeholders before repainting.
                TranslationView.Columns[2].Width = -1; // Size to content
                CheckItem(lvi);
                TranslationView.Update();
            }
        }

        #endregion

        #region Language, culture and region management
        /// <summary>
        /// Fill the language selector with the languages available for translation.
        /// </summary>
        private void AddLocales()
        {
            // Setting Sorted after adding sorts the existing items by their ToString, which is the
            // display name.
            languageSelector.Items.Clear();
            foreach (KeyValuePair<string, string> a in AvailableLanguages)
            {
                languageSelector.Items.Add(new LanguageComboBoxItem(a.Value, a.Key));
            }
            languageSelector.Sorted = true;
        }

        #endregion

        #region Translation view

        /// <summary>
        /// Add an item into the view, place in groups, then add translation columns, and return the index.
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        /// <param name="Group"></param>
        /// <returns></returns>
        private int AddTranslationItem(string Key, string Value, string Group)
        {
            // The Items.Add overload taking a key sets the item's Name, which IndexOfKey relies
            // on. Duplicate keys are allowed, and IndexOfKey then returns the first. Groups are
            // keyed by their text and created on first use.
            var i = TranslationView.Items.Add(Key, Key, -1);

            i.SubItems.Add(Value);
            i.SubItems.Add("");
            if (TranslationView.Groups[Group] == null)
            {
                TranslationView.Groups.Add(Group, Group);
            }
            i.Group = TranslationView.Groups[Group];

            return i.Index;
        }

        #endregion

        #region Index/checking

        /// <summary>
        /// Compares single-digit placeholders such as '{0}'. The row turns red when the placeholder
        /// counts in the two texts differ, orange when the counts match but some original
        /// placeholder has no equal in the translation, and the window color otherwise. '{10}' is
        /// not counted. Clearing the selection lets the color show instead of the highlight.
        /// </summary>
        private void CheckItem(ListViewItem lvi)
        {
            // Check indices if valid.

            if (Regex.Matches(lvi.SubItems[2].Text, "{(\\d)}").Count != Regex.Matches(lvi.SubItems[1].Text, "{(\\d)}").Count)
            {
                lvi.BackColor = Color.Red;
                TranslationView.SelectedItems.Clear();
            }
            else
            {
                // Collate matching indices (foreach index in translation, search each index in original)
                // Once all indices are matched, the count will be 0.
                int count = Regex.Matches(lvi.SubItems[1].Text, "{(\\d)}").Count;
                // Example: the original 'Open {0} of {1}' and translation 'Ouvrir {0} de {0}' both
                // contain two placeholders. {0} finds a match and {1} does not, so count ends at 1
                // and the row turns orange.
                foreach (Match m in Regex.Matches(lvi.SubItems[1].Text, "{(\\d)}"))
                {
                    foreach (Match n in Regex.Matches(lvi.SubItems[2].Text, "{(\\d)}"))
                    {
                        if (m.Value.Equals(n.Value))
                        {
                            count--;
                            break;
                        }
                    }
                }
                if (count == 0)
                {
                    lvi.BackColor = System.Drawing.SystemColors.Window;
                }
                else
                {
                    lvi.BackColor = Color.Orange;
                    TranslationView.SelectedItems.Clear();
                }
            }
        }

        /// <summary>
        /// Runs after loading and after each committed edit, because any row may have changed.
        /// </summary>
        private void CheckItems()
        {
            // Check indices if valid; change color

            foreach (ListViewItem lvi in TranslationView.Items)
            {
                CheckItem(lvi);
            }
            TranslationView.Update();
        }
        #endregion

        #region Form events

        /// <summary>
        /// Any close attempt is refused while the edit box is visible, including one raised by the
        /// OK or Cancel keys. The edit must end first through the box's own key handling or Leave.
        /// </summary>
        private void MsTranslationDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            Debug.Print("FormClosing");
            // Prevent the form from closing if the text box is open
            e.Cancel = textBox.Visible;
            
        }

        #endregion

        #region Key/Mouse events

        /// <summary>
        /// Reloading for the new language discards unsaved edits in the Translated column and
        /// re-enables Set language.
        /// </summary>
        private void languageSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadTranslation(((LanguageComboBoxItem)languageSelector.SelectedItem).Value);
            UseBtn.Enabled = true;
        }

        #region Editing cells
        /// <summary>
        /// A non-null Tag means the edit should be committed: the text is written to the subitem
        /// and every row is rechecked. Escape clears Tag first, so its text is dropped.
        /// </summary>
        private void HandleEndOfEdit()
        {
            // If translating then use current text.
            if (textBox.Tag != null)
            {
                ((ListViewItem.ListViewSubItem)textBox.Tag).Text = textBox.Text;
                CheckItems();
                // Clearing Tag keeps the Leave raised by hiding the box from committing the same
                // text a second time.
                textBox.Tag = null;
            }
            if (textBox.Visible)
            {
                textBox.Hide();
            }

            TranslationView.Focus();
        }


        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Enter commits the edit and Escape discards it; the Tab key and other keys pass through
        /// to the box.
        /// </summary>
        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyValue)
            {
                case (int)Keys.Enter:
                    HandleEndOfEdit();
                    e.Handled = true;

                    break;
                case (int)Keys.Escape:
                    textBox.Tag = null;
                    HandleEndOfEdit();
                    e.Handled = true;
                    break;
            }
        }
        private void textBox_Leave(object sender, EventArgs e)
        {
            HandleEndOfEdit();
        }
        private void MsTranslationDlg_Shown(object sender, EventArgs e)
        {
            // Parenting the box to the list makes the item Bounds coordinates used below relative
            // to the right control.
            textBox.Parent = TranslationView;
        }

        private void TranslationView_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F2:
                    if (TranslationView.FocusedItem == null)
                    {
                        // Do nothing if the item is not focused.
                    }
                    else
                    {
                        TranslationView.FocusedItem.Selected = true;

                        //1. Cell is in the last (translated text) column (SubItems[2])
                        //2. Cell coordinates can be acquired by adding sum of previous columns and base offset (0)


                        int left = 0, width = TranslationView.Columns[0].Width;
                        // Places the box over the last column: the loop leaves left at the sum of
                        // the earlier widths and width at the total. For example, widths 60, 190
                        // and 143 give left 250 and a box width of 143.
                        for (int i = 1; i < TranslationView.Columns.Count; i++)
                        {
                            left = width;
                            width += TranslationView.Columns[i].Width;
                        }

                        textBox.Size = new System.Drawing.Size(width - left, TranslationView.FocusedItem.Bounds.Bottom - TranslationView.FocusedItem.Bounds.Top);
                        textBox.Location = new System.Drawing.Point(left, TranslationView.FocusedItem.Bounds.Y);
                        // The box is always bound to SubItems[2], whichever cell had focus.
                        textBox.Tag = TranslationView.FocusedItem.SubItems[2];
                        textBox.Text = TranslationView.FocusedItem.SubItems[2].Text;
                        textBox.Show();
                        textBox.SelectAll();
                        textBox.Focus();
                        e.Handled = true;
                    }
                    break;
            }
        }




        private void TranslationView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int x = e.X, y = e.Y;

            //1. Item is relative to the selection.
            ListViewItem item = TranslationView.GetItemAt(x, y);

            // Do nothing if out of bounds
            if (item == null) { return; }

            // Find matching column's left and right bounds.
            int lBoundary = 0,
                rBoundary = TranslationView.Columns[0].Width;

            int matchingColumn = -1;
            // Walks the column edges to find the column under x. For example, with widths 60, 190
            // and 143 and x at 300, the bounds go 0–60, then 60–250, and the loop ends at 250–393
            // without a match.
            for (int i = 1; i < TranslationView.Columns.Count; i++)
            {
                if ((x > lBoundary) && (x < rBoundary))
                {
                    matchingColumn = i - 1;
                    break;
                }
                else
                {
                    lBoundary = rBoundary;
                    rBoundary += TranslationView.Columns[i].Width;
                }
            }
            // The loop never tests the last column, so it is checked here; in the example, 300
            // lies in 250–393, giving column 2. A point exactly on an edge matches no column.
            if (matchingColumn == -1 && x > lBoundary && x < rBoundary)
            {
                matchingColumn = TranslationView.Columns.Count - 1;
            }

            // Do not continue if no column was hit.
            if (matchingColumn == -1)
            {
                return;
            }

            // Only the Translated Text column is editable; clicks on the key or original columns
            // do nothing.
            if (matchingColumn == 2)
            {
                textBox.Size = new System.Drawing.Size(rBoundary - lBoundary, item.Bounds.Bottom - item.Bounds.Top);
                textBox.Location = new System.Drawing.Point(lBoundary, item.Bounds.Y);
                textBox.Tag = item.SubItems[matchingColumn];
                textBox.Text = item.SubItems[matchingColumn].Text;
                textBox.Show();
                textBox.SelectAll();
                textBox.Focus();
            }
        }




        #endregion

        #region Context menu events

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no row selected, both propose items keep whatever Enabled state they had the
            // last time the menu opened.
            if (TranslationView.SelectedItems.Count != 0)
            {
                proposeAllToolStripMenuItem.Enabled = IsActiveLanguageSupported;
                proposeTranslationToolStripMenuItem.Enabled = IsActiveLanguageSupported;
            }
        }

        #endregion

        #endregion
        #endregion
    }

}
