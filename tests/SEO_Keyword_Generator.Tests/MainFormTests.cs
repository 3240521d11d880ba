/*
 * Drives the main window through its own buttons, text boxes and context menu, and checks what
 * ends up in its two list views and in saved files. FormTest builds and shows one MainForm for
 * each test and disposes it afterwards, and gives the tests control lookup by name, clicks, and
 * row texts by column. Tests that open a file dialog first arm a timer that types the path into
 * the dialog and accepts it, because the click does not return while the dialog is open. Parallel
 * runs are off for the whole assembly, so tests take their turns on the shared WinForms state.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Keyword_Scraper.Tests {
    // Each test drives a MainForm created as Program creates it, through its controls' own handlers.
    public abstract class FormTest : IDisposable {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test starts with its own
        /// form and empty lists.
        /// </summary>
        protected MainForm form = new MainForm();

        protected FormTest() {
            // Showing the form makes its buttons selectable; Button.PerformClick does nothing on a
            // button that cannot be selected.
            form.Show();
        }
        public void Dispose() {
            form.Dispose();
        }

        protected T find<T>(string name) where T : Control {
            // Find also searches nested containers, and Single throws if the name is missing or
            // used twice, so a renamed control fails the test.
            return (T)form.Controls.Find(name, true).Single();
        }
        protected void click(string name) {
            find<Button>(name).PerformClick();
        }
        protected ListView.ListViewItemCollection items(string listView) {
            return find<ListView>(listView).Items;
        }
        protected string[] texts(string listView, int column = 0) {
            // Column 0 holds the keyword and column 1 the URL.
            return items(listView).Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
        }
        protected void addRows(string listView, params string[] keywords) {
            foreach (string keyword in keywords)
                items(listView).Add(new ListViewItem(new[] { keyword, "" }));
        }
    }

    public class MainFormTests : FormTest {
        // Answers the next file dialog, one of Mono's own forms, with the given path.
        private static void answerFileDialog(string path) {
            // Only System.Windows.Forms is imported here, so this is the WinForms timer; it ticks
            // from the modal loop that the dialog runs while the click below is still blocked.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate {
                // The dialog is taken to be the open form that has an AcceptButton; until one
                // exists, each tick returns and the timer polls again 100 ms later.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.AcceptButton != null);
                if (dialog == null)
                    return;
                // Stopping before accepting keeps a later tick from acting on the dialog again or
                // on another form.
                timer.Stop();
                // The dialog's single editable, DropDown-style combo box takes the file name.
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                dialog.AcceptButton.PerformClick();
            };
            timer.Start();
        }
        private static string tempFile() {
            // A GUID name keeps each test's file apart from every other file in the temp folder.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        }

        [Fact]
        public void Start_OpensTheWindowWithItsTitleAndIcon() {
            Assert.Equal("SEO Keyword Generator", form.Text);
            Assert.Equal(16, form.Icon.Width);
        }

        [Fact]
        public void AddKeyword_AddsTheTextAndNothingForAnEmptyBox() {
            find<TextBox>("textBoxAddKeyword").Text = "seo tools";
            click("buttonAddKeyword");
            // The second click, with an empty box, must add no row, so only one row remains.
            find<TextBox>("textBoxAddKeyword").Text = "";
            click("buttonAddKeyword");
            Assert.Equal(new[] { "seo tools" }, texts("listViewMainKeywords"));
        }

        [Fact]
        public void LoadKeywordsFromFile_AddsEachLine() {
            string path = tempFile();
            // One of the lines contains a space, to check that each whole line becomes a single
            // row.
            File.WriteAllLines(path, new[] { "alpha", "beta gamma" });
            // The timer is armed before the click, because the click only returns once the dialog
            // has closed.
            answerFileDialog(path);
            click("buttonLoadKeywordsFromFile");
            Assert.Equal(new[] { "alpha", "beta gamma" }, texts("listViewMainKeywords"));
        }

        [Theory]
        [InlineData("listViewMainKeywords", "buttonMainKeywordsSelectAll", "buttonMainKeywordsSelectNone", "buttonMainKeywordsDeleteSelected")]
        [InlineData("listViewKeywords", "buttonSelectAll", "buttonSelectNone", "buttonDeleteSelected")]
        public void SelectAllNoneAndDeleteSelected(string listView, string selectAll, string selectNone, string deleteSelected) {
            addRows(listView, "a", "b", "c");
            click(selectAll);
            Assert.All(items(listView).Cast<ListViewItem>(), item => Assert.True(item.Checked));
            click(selectNone);
            Assert.All(items(listView).Cast<ListViewItem>(), item => Assert.False(item.Checked));
            // The rows are checked, not selected, so Delete Selected acts on the check boxes: rows
            // 0 and 2 go and only "b" stays.
            items(listView)[0].Checked = true;
            items(listView)[2].Checked = true;
            click(deleteSelected);
            Assert.Equal(new[] { "b" }, texts(listView));
        }

        [Theory]
        [InlineData("listViewMainKeywords", "textBoxMainKeywordsDeleteKeywordsContainingString", "buttonDeleteAllKeywordsContaining")]
        [InlineData("listViewKeywords", "textBoxKeywordsDeleteKeywordsContaining", "buttonKeywordsDeleteAllKeywordsContaining")]
        public void DeleteAllContaining_RemovesEveryMatchAndNothingForAnEmptyBox(string listView, string textBox, string button) {
            addRows(listView, "seo tools", "seo tips", "link building", "best seo");
            // A click while the box is still empty must delete nothing, so all 4 rows remain.
            click(button);
            Assert.Equal(4, items(listView).Count);
            find<TextBox>(textBox).Text = "seo";
            click(button);
            // "seo" matches anywhere in the text, so "seo tools", "seo tips" and "best seo" all go
            // and only "link building" is left.
            Assert.Equal(new[] { "link building" }, texts(listView));
        }

        [Fact]
        public void SaveSelectedMainKeywords_WritesTheCheckedOnesOneALine() {
            addRows("listViewMainKeywords", "alpha", "beta", "gamma");
            // Rows 0 and 2 are checked, so "alpha" and "gamma" are written in list order and
            // "beta" is skipped.
            items("listViewMainKeywords")[0].Checked = true;
            items("listViewMainKeywords")[2].Checked = true;
            string path = tempFile();
            answerFileDialog(path);
            click("buttonMainKeywordsSaveSelectedKeywords");
            Assert.Equal(new[] { "alpha", "gamma" }, File.ReadAllLines(path));
        }

        [Fact]
        public void SaveSelectedSuggestions_WritesKeywordDashUrlOrTheKeywordAlone() {
            // The unchecked middle row is left out, and the last row has an empty URL, so it is
            // written as the keyword alone, without " - ".
            items("listViewKeywords").Add(new ListViewItem(new[] { "seo tools", "www.mysite.example" })).Checked = true;
            items("listViewKeywords").Add(new ListViewItem(new[] { "seo tips", "www.other.example" }));
            items("listViewKeywords").Add(new ListViewItem(new[] { "seo audit", "" })).Checked = true;
            string path = tempFile();
            answerFileDialog(path);
            click("buttonSaveSelectedKeywords");
            Assert.Equal(new[] { "seo tools - www.mysite.example", "seo audit" }, File.ReadAllLines(path));
        }

        [Fact]
        public void ConvertToAdFriendly_CapitalizesEachWord() {
            // The one-letter "x" checks that a single-character word is capitalized too.
            addRows("listViewKeywords", "seo tools for beginners", "x");
            click("buttonKeywordsMakeKeywordsAdFriendly");
            Assert.Equal(new[] { "Seo Tools For Beginners", "X" }, texts("listViewKeywords"));
        }

        [Fact]
        public void AddSelectedToMainKeywordsList_AddsTheCheckedSuggestions() {
            addRows("listViewKeywords", "seo tools", "seo tips", "seo audit");
            // Only the checked middle row is copied across, into a main list that starts empty.
            items("listViewKeywords")[1].Checked = true;
            click("buttonAddToMainKeywordsList");
            Assert.Equal(new[] { "seo tips" }, texts("listViewMainKeywords"));
        }

        [Fact]
        public void Edit_ShowsTheSelectedRowAndSaveWritesItBack() {
            items("listViewKeywords").Add(new ListViewItem(new[] { "seo tools", "www.mysite.example" }));
            // This row is selected, not checked, because the edit menu item works on the
            // selection.
            items("listViewKeywords").Add(new ListViewItem(new[] { "seo tips", "www.mysite.example" })).Selected = true;
            // PerformClick returns with Edit still open, so Edit is shown without a modal loop and
            // can be found in Application.OpenForms.
            find<ListView>("listViewKeywords").ContextMenuStrip.Items["toolStripMenuItemEditKeywordandUrl"].PerformClick();
            Edit edit = Application.OpenForms.OfType<Edit>().Single();
            TextBox keyword = (TextBox)edit.Controls.Find("textBoxKeyword", true).Single();
            TextBox url = (TextBox)edit.Controls.Find("textBoxUrl", true).Single();
            Assert.Equal("seo tips", keyword.Text);
            Assert.Equal("www.mysite.example", url.Text);
            keyword.Text = "best seo tips";
            url.Text = "www.other.example";
            ((Button)edit.Controls.Find("buttonSave", true).Single()).PerformClick();
            Assert.Equal(new[] { "seo tools", "best seo tips" }, texts("listViewKeywords"));
            Assert.Equal(new[] { "www.mysite.example", "www.other.example" }, texts("listViewKeywords", 1));
            // Save also closes the Edit form and disposes it.
            Assert.True(edit.IsDisposed);
        }

        [Fact]
        public void Edit_SavesToTheRowItWasOpenedForWhenTheSelectionMoves() {
            addRows("listViewKeywords", "seo tools", "seo tips");
            items("listViewKeywords")[1].Selected = true;
            find<ListView>("listViewKeywords").ContextMenuStrip.Items["toolStripMenuItemEditKeywordandUrl"].PerformClick();
            Edit edit = Application.OpenForms.OfType<Edit>().Single();
            // The selection moves to row 0 after the editor opened, yet the save must still land
            // on row 1.
            items("listViewKeywords")[0].Selected = true;
            items("listViewKeywords")[1].Selected = false;
            ((TextBox)edit.Controls.Find("textBoxKeyword", true).Single()).Text = "best seo tips";
            ((Button)edit.Controls.Find("buttonSave", true).Single()).PerformClick();
            Assert.Equal(new[] { "seo tools", "best seo tips" }, texts("listViewKeywords"));
        }
    }
}
