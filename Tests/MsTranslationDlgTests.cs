/*
 * Tests MsTranslationDlg through its static API and through the modal dialog, worked as a user
 * would work it. Translations are resource files in ResourcePath whose names start with the
 * executable's name. The constructor and Dispose delete these files, so each test starts without
 * any, and the static account key is set again for each test. Dialog steps run through the local
 * Execute, which reaches the visible form from Application.Idle and ends with OK or Cancel. A
 * proposal is expected as the source text prefixed with the target code in brackets, such as "[fr]
 * Save".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Swiss;
using Xunit;

namespace Swiss.Tests
{
    /// <summary>
    /// xUnit creates an instance per test and disposes it afterwards, so the file clean-up runs
    /// around each test.
    /// </summary>
    public class MsTranslationDlgTests : IDisposable
    {
        private class TestKey : IAccountKey
        {
            public string Key { get { return "test key"; } }
        }

        private class Texts : MsTranslationDlg.Translations
        {
            [Description("Menu")]
            public string Open = "Open {0}";

            [Description("Menu")]
            public string Save = "Save";

            [Description("Messages")]
            public string Done { get; set; } = "Done";

            /// <summary>
            /// Note has neither a Description nor a value. The dialog tests expect only three rows,
            /// and the baseline test expects Translate to leave Note's value as it was.
            /// </summary>
            public string Note;
        }

        /// <summary>The dialog shown by Execute, with its controls found as a user sees them.</summary>
        private class Dialog
        {
            public Form Form;
            /// <summary>
            /// Each finder expects exactly one control of its kind, and Single throws otherwise.
            /// Use is the only button that is neither the accept nor the cancel button, and the
            /// edit box is a child of the list view.
            /// </summary>
            public ListView View { get { return Form.Controls.OfType<ListView>().Single(); } }
            public ComboBox Selector { get { return Form.Controls.OfType<ComboBox>().Single(); } }
            public Button Use { get { return Form.Controls.OfType<Button>().Single(b => b != Form.AcceptButton && b != Form.CancelButton); } }
            public TextBox EditBox { get { return View.Controls.OfType<TextBox>().Single(); } }

            /// <summary>
            /// Sub-item 2 is the translation column; rows come out in list order and are keyed by
            /// member name.
            /// </summary>
            public string[] Translated { get { return View.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray(); } }

            public ListViewItem Row(string key) { return View.Items[key]; }

            public void Menu(string name) { View.ContextMenuStrip.Items[name].PerformClick(); }

            public void Select(string language)
            {
                // Matches on the item's text, which these tests give as a culture display name or
                // as a code such as "zh-CHS".
                Selector.SelectedItem = Selector.Items.Cast<object>().Single(i => i.ToString() == language);
            }

            public void DoubleClickTranslated(string key)
            {
                Rectangle bounds = Row(key).Bounds;
                // Five pixels past the first two columns falls inside the translation column. With
                // y at the middle of the row, the double click lands on that row's translated
                // cell.
                int x = View.Columns[0].Width + View.Columns[1].Width + 5;
                Raise(View, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, x, bounds.Y + bounds.Height / 2, 0));
            }

            public void Edit(string key, string text, Keys end)
            {
                DoubleClickTranslated(key);
                EditBox.Text = text;
                // Enter commits the text and Escape discards it, as the edit test shows.
                Raise(EditBox, "OnKeyUp", new KeyEventArgs(end));
            }
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // Calls the protected On… method of Control by reflection, which raises the matching
            // event without real input.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        private static readonly string filePrefix = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".";

        private static string ResourceFile(string language)
        {
            return Path.Combine(MsTranslationDlg.ResourcePath, filePrefix + language + ".resource");
        }

        public MsTranslationDlgTests()
        {
            MsTranslationDlg.AccountKey = new TestKey();
            Dispose();
        }

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(MsTranslationDlg.ResourcePath, filePrefix + "*.resource"))
            {
                File.Delete(file);
            }
        }

        /// <summary>Runs Execute and, once the dialog is shown, the user's part, which ends with OK or Cancel.</summary>
        private static bool Execute(MsTranslationDlg.Translations texts, string language, Action<Dialog> user)
        {
            Exception error = null;
            EventHandler idle = null;
            // Execute shows the dialog modally and does not return until it closes. The steps
            // therefore run from this Idle handler, which the modal loop keeps firing, and it
            // waits until the form is visible.
            idle = (sender, e) =>
            {
                Form form = Application.OpenForms.OfType<MsTranslationDlg>().SingleOrDefault();
                if (form == null || !form.Visible)
                {
                    return;
                }
                // The handler unsubscribes before the steps run, because Idle fires again while
                // they work and must not start them a second time.
                Application.Idle -= idle;
                try
                {
                    user(new Dialog { Form = form });
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                if (error != null)
                {
                    // The edit box is hidden first because, as the edit test shows, OK leaves the
                    // form open while that box is visible. Cancel then ends the dialog so a
                    // failing test cannot hang.
                    form.Controls.OfType<ListView>().Single().Controls.OfType<TextBox>().Single().Hide();
                    ((Button)form.CancelButton).PerformClick();
                }
            };
            // The handler is subscribed before the call because the call blocks. It is removed
            // afterwards in case the form never became visible.
            Application.Idle += idle;
            bool result = MsTranslationDlg.Execute(texts, language);
            Application.Idle -= idle;
            if (error != null)
            {
                throw new Exception("In the dialog: " + error.Message, error);
            }
            return result;
        }

        private static void SaveProposals(string language)
        {
            MsTranslationDlg.InitialTranslation(new Texts());
            // Proposes every row and saves with OK, which leaves a resource file for the language.
            Assert.True(Execute(new Texts(), language, d =>
            {
                d.Menu("proposeAllToolStripMenuItem");
                ((Button)d.Form.AcceptButton).PerformClick();
            }));
        }

        [Fact]
        public void InitialTranslationWritesTheBaselineOnce()
        {
            // The first call writes the English file. The second, made with the default texts,
            // must not overwrite it.
            MsTranslationDlg.InitialTranslation(new Texts { Save = "Store", Done = "Finished" });
            MsTranslationDlg.InitialTranslation(new Texts());

            // The fields are blanked so that the asserted values can only come from the file.
            Texts read = new Texts { Open = "", Save = "", Done = "", Note = "kept" };
            Assert.True(MsTranslationDlg.Translate("en", read));
            Assert.Equal(new[] { "Open {0}", "Store", "Finished", "kept" }, new[] { read.Open, read.Save, read.Done, read.Note });
        }

        [Fact]
        public void ProposeAllAndOkSaveTheLanguageForTranslate()
        {
            MsTranslationDlg.InitialTranslation(new Texts());
            Assert.True(Execute(new Texts(), "fr", d =>
            {
                Assert.Equal(new[] { "Menu", "Messages" }, d.View.Groups.Cast<ListViewGroup>().Select(g => g.Header));
                Assert.Equal(new[] { "", "", "" }, d.Translated);
                // Propose all fills only empty rows, so this hand-set text survives it.
                d.Row("Save").SubItems[2].Text = "Enregistrer";
                d.Menu("proposeAllToolStripMenuItem");
                Assert.Equal(new[] { "[fr] Open {0}", "Enregistrer", "[fr] Done" }, d.Translated);
                ((Button)d.Form.AcceptButton).PerformClick();
            }));

            Texts texts = new Texts();
            Assert.True(MsTranslationDlg.Translate("fr", texts));
            Assert.Equal(new[] { "[fr] Open {0}", "Enregistrer", "[fr] Done" }, new[] { texts.Open, texts.Save, texts.Done });
        }

        [Fact]
        public void CancelSavesNothing()
        {
            Assert.False(Execute(new Texts(), "fr", d =>
            {
                d.Menu("proposeAllToolStripMenuItem");
                ((Button)d.Form.CancelButton).PerformClick();
            }));
            // Cancel writes no file, even after proposals were made.
            Assert.False(File.Exists(ResourceFile("fr")));
        }

        [Fact]
        public void TheEditBoxCommitsOnEnterDiscardsOnEscapeAndHoldsTheFormOpen()
        {
            Execute(new Texts(), "fr", d =>
            {
                d.DoubleClickTranslated("Save");
                Assert.True(d.EditBox.Visible);
                d.EditBox.Text = "Enregistrer";
                ((Button)d.Form.AcceptButton).PerformClick();
                // OK while the edit box is shown does not close the form, and DialogResult stays
                // None.
                Assert.Equal(DialogResult.None, d.Form.DialogResult);
                Assert.True(d.Form.Visible);
                Raise(d.EditBox, "OnKeyUp", new KeyEventArgs(Keys.Enter));
                Assert.False(d.EditBox.Visible);
                Assert.Equal("Enregistrer", d.Row("Save").SubItems[2].Text);

                // Escape throws away the new text and keeps the committed one.
                d.Edit("Save", "Sauver", Keys.Escape);
                Assert.False(d.EditBox.Visible);
                Assert.Equal("Enregistrer", d.Row("Save").SubItems[2].Text);

                d.Row("Done").Focused = true;
                // F2 on the focused row opens the edit box with that row's current translation,
                // which is empty here.
                Raise(d.View, "OnKeyUp", new KeyEventArgs(Keys.F2));
                Assert.Equal("", d.EditBox.Text);
                d.EditBox.Text = "Fini";
                Raise(d.EditBox, "OnKeyUp", new KeyEventArgs(Keys.Enter));
                Assert.Equal(new[] { "", "Enregistrer", "Fini" }, d.Translated);
                ((Button)d.Form.CancelButton).PerformClick();
            });
        }

        [Fact]
        public void ProposeTranslationFillsTheSelectedRowAndClearEmptiesAll()
        {
            Execute(new Texts(), "de", d =>
            {
                d.Row("Save").Selected = true;
                d.Menu("proposeTranslationToolStripMenuItem");
                Assert.Equal(new[] { "", "[de] Save", "" }, d.Translated);
                d.Menu("proposeAllToolStripMenuItem");
                d.Menu("clearTranslationsToolStripMenuItem");
                Assert.Equal(new[] { "", "", "" }, d.Translated);
                ((Button)d.Form.CancelButton).PerformClick();
            });
        }

        [Fact]
        public void TheSelectorLoadsALanguageAndSetLanguageChoosesIt()
        {
            SaveProposals("de");
            Execute(new Texts(), "fr", d =>
            {
                Assert.Equal(new[] { "", "", "" }, d.Translated);
                // Choosing German in the selector loads its saved file into the rows.
                d.Select(CultureInfo.GetCultureInfo("de").DisplayName);
                Assert.Equal(new[] { "[de] Open {0}", "[de] Save", "[de] Done" }, d.Translated);
                // Use is enabled for a language other than the one in use. Clicking it sets
                // UseLanguageCode and disables the button again.
                Assert.True(d.Use.Enabled);
                d.Use.PerformClick();
                Assert.Equal("de", MsTranslationDlg.UseLanguageCode);
                Assert.False(d.Use.Enabled);
                ((Button)d.Form.CancelButton).PerformClick();
            });
        }

        [Fact]
        public void WithoutAKeyTheServiceIsNotAskedAndNoLanguageCanBeSet()
        {
            MsTranslationDlg.AccountKey = null;
            // The static language list is cleared through reflection, so earlier tests cannot fill
            // the selector.
            typeof(MsTranslationDlg).GetProperty("AvailableLanguages").SetValue(null, null);
            for (int open = 0; open < 2; open++)
            {
                Execute(new Texts(), "fr", d =>
                {
                    Assert.Empty(d.Selector.Items);
                    d.Use.PerformClick();
                    Assert.Equal("fr", MsTranslationDlg.UseLanguageCode);
                    ((Button)d.Form.AcceptButton).PerformClick();
                });
            }
            // Only the French file exists, and without a language list its name is the bare code.
            Assert.Equal(new[] { "fr:fr" }, MsTranslationDlg.TranslatedLanguages.Select(l => l.Key + ":" + l.Value));
        }

        [Fact]
        public void TranslatedLanguagesNamesTheSavedLanguages()
        {
            SaveProposals("fr");
            SaveProposals("pt");
            // English, from the baseline, and French get display names. Portuguese, which is
            // missing from the language list, shows its code.
            Assert.Equal(new[] { "en:" + CultureInfo.GetCultureInfo("en").DisplayName, "fr:" + CultureInfo.GetCultureInfo("fr").DisplayName, "pt:pt" },
                         MsTranslationDlg.TranslatedLanguages.Select(l => l.Key + ":" + l.Value).OrderBy(l => l));
        }

        [Fact]
        public void ThePlaceholderCheckColoursTheRow()
        {
            Execute(new Texts(), "fr", d =>
            {
                // One placeholder too many turns the row red and a wrong placeholder turns it
                // orange. Matching placeholders restore the window colour.
                d.Edit("Open", "Ouvrir {0} {1}", Keys.Enter);
                Assert.Equal(Color.Red, d.Row("Open").BackColor);
                d.Edit("Open", "Ouvrir {1}", Keys.Enter);
                Assert.Equal(Color.Orange, d.Row("Open").BackColor);
                d.Edit("Open", "Ouvrir {0}", Keys.Enter);
                Assert.Equal(SystemColors.Window, d.Row("Open").BackColor);
                ((Button)d.Form.CancelButton).PerformClick();
            });
        }

        [Fact]
        public void TranslateNeedsTheFileAndSkipsUnknownKeys()
        {
            Texts texts = new Texts();
            // Without a file, Translate returns false and leaves the fields unchanged.
            Assert.False(MsTranslationDlg.Translate("it", texts));
            Assert.Equal("Save", texts.Save);

            // A file written directly works as well. The entry "Missing" has no matching member
            // and is skipped.
            using (ResourceWriter writer = new ResourceWriter(ResourceFile("it")))
            {
                writer.AddResource("Missing", "Mancante");
                writer.AddResource("Save", "Salva");
            }
            Assert.True(MsTranslationDlg.Translate("it", texts));
            Assert.Equal("Salva", texts.Save);
        }

        [Fact]
        public void AProposalTheServiceCannotMakeKeepsTheSourceText()
        {
            Execute(new Texts(), "fr", d =>
            {
                d.Select("zh-CHS");
                d.Menu("proposeAllToolStripMenuItem");
                // For this language no proposal is made, so each row is expected to hold its
                // source text.
                Assert.Equal(new[] { "Open {0}", "Save", "Done" }, d.Translated);
                ((Button)d.Form.CancelButton).PerformClick();
            });
        }

        [Fact]
        public void SetTextReturnsTheChangeOfTheBounds()
        {
            using (Form form = new Form())
            using (Label label = new Label { AutoSize = true, Text = "Save", Location = new Point(5, 5), Parent = form })
            {
                int width = label.Width;
                Rectangle change = new Texts().SetText(label, "Save all the open files");
                // The label sizes itself to the longer text. SetText returns a rectangle whose
                // width is that growth and whose other values are zero.
                Assert.Equal(new Rectangle(0, 0, label.Width - width, 0), change);
                Assert.True(change.Width > 0);
            }
        }
    }
}
