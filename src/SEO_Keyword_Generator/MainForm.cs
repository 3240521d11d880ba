/*
 * Gathers search suggestions for a list of seed keywords. Seeds enter the left list by typing or
 * from a text file. Start copies them into an array and runs search on a background thread. For
 * each checked provider, search requests its suggestion endpoint, cuts phrases out of the raw
 * reply with string searches, and adds each phrase to the right list through Invoke, paired with
 * the promotion website text. That text may get a random query number and may be passed through
 * shortenUrl, which uses the two getWebpage overloads. The other handlers check, delete, filter,
 * capitalise, edit and save rows in the two lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using MyHtml;
namespace Keyword_Scraper {
    public class MainForm : Form {
        #region Componets
        private TextBox textBoxAddKeyword;
        private Button buttonAddKeyword;
        private ListView listViewMainKeywords;
        private ColumnHeader columnHeaderMainKeywords;
        private ListView listViewKeywords;
        private ColumnHeader columnHeaderKeywords;
        private Button buttonAddToMainKeywordsList;
        private Button buttonSelectAll;
        private Button buttonSelectNone;
        private Button buttonDeleteSelected;
        private Button buttonStartSearch;
        private Button buttonStopSearch;
        private CheckedListBox checkedListBoxSearchProviders;
        private Button buttonExit;
        private Label labelSearchProviders;
        private Label labelKeywordSuggestions;
        private Label labelSuggestionsFound;
        private Button buttonSaveSelectedKeywords;
        private Button buttonLoadKeywordsFromFile;
        private CheckBox checkBoxStealthUrl;
        private CheckBox checkBoxShortenWebsiteAddress;
        private GroupBox groupBoxPromote;
        private TextBox textBoxPromotionWebsite;
        private Label labelPromotionWebsite;
        private ColumnHeader columnHeaderUrl;
        private Button buttonMainKeywordsSelectAll;
        private Button buttonMainKeywordsSelectNone;
        private Button buttonMainKeywordsDeleteSelected;
        private Button buttonDeleteAllKeywordsContaining;
        private Button buttonMainKeywordsSaveSelectedKeywords;
        private TextBox textBoxMainKeywordsDeleteKeywordsContainingString;
        private TextBox textBoxKeywordsDeleteKeywordsContaining;
        private Button buttonKeywordsDeleteAllKeywordsContaining;
        private Button buttonKeywordsMakeKeywordsAdFriendly;
        private WebBrowser webBrowserAds;
        private ContextMenuStrip contextMenuStripKeywords;
        private ToolStripMenuItem toolStripMenuItemEditKeywordandUrl;
        /// <summary>
        /// Worker that runs search. It stays null until Start is first clicked, which is why the
        /// Stop, Exit and Dispose paths test it for null and IsAlive before aborting.
        /// </summary>
        private Thread searchThread;
        private ThreadStart searchThreadStart;
        /// <summary>
        /// Snapshot of the left list taken by Start. The worker walks this fixed array rather than
        /// the live Items collection, which the UI thread may change while a search runs.
        /// </summary>
        private ListViewItem[] searchKeywords;

        /// <summary>
        /// A running search is aborted and waited for before the components are released, so the
        /// worker is not still touching controls that are being torn down.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (searchThread != null))
                if (searchThread.IsAlive) {
                    searchThread.Abort();
                    searchThread.Join();
                }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.textBoxAddKeyword = new System.Windows.Forms.TextBox();
            this.buttonAddKeyword = new System.Windows.Forms.Button();
            this.listViewMainKeywords = new System.Windows.Forms.ListView();
            this.columnHeaderMainKeywords = new System.Windows.Forms.ColumnHeader();
            this.listViewKeywords = new System.Windows.Forms.ListView();
            this.columnHeaderKeywords = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderUrl = new System.Windows.Forms.ColumnHeader();
            this.buttonAddToMainKeywordsList = new System.Windows.Forms.Button();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.buttonSelectNone = new System.Windows.Forms.Button();
            this.buttonDeleteSelected = new System.Windows.Forms.Button();
            this.buttonStartSearch = new System.Windows.Forms.Button();
            this.buttonStopSearch = new System.Windows.Forms.Button();
            this.checkedListBoxSearchProviders = new System.Windows.Forms.CheckedListBox();
            this.buttonExit = new System.Windows.Forms.Button();
            this.labelSearchProviders = new System.Windows.Forms.Label();
            this.labelKeywordSuggestions = new System.Windows.Forms.Label();
            this.labelSuggestionsFound = new System.Windows.Forms.Label();
            this.buttonSaveSelectedKeywords = new System.Windows.Forms.Button();
            this.buttonLoadKeywordsFromFile = new System.Windows.Forms.Button();
            this.checkBoxStealthUrl = new System.Windows.Forms.CheckBox();
            this.checkBoxShortenWebsiteAddress = new System.Windows.Forms.CheckBox();
            this.groupBoxPromote = new System.Windows.Forms.GroupBox();
            this.textBoxPromotionWebsite = new System.Windows.Forms.TextBox();
            this.labelPromotionWebsite = new System.Windows.Forms.Label();
            this.buttonMainKeywordsSelectAll = new System.Windows.Forms.Button();
            this.buttonMainKeywordsSelectNone = new System.Windows.Forms.Button();
            this.buttonMainKeywordsDeleteSelected = new System.Windows.Forms.Button();
            this.buttonDeleteAllKeywordsContaining = new System.Windows.Forms.Button();
            this.buttonMainKeywordsSaveSelectedKeywords = new System.Windows.Forms.Button();
            this.textBoxMainKeywordsDeleteKeywordsContainingString = new System.Windows.Forms.TextBox();
            this.textBoxKeywordsDeleteKeywordsContaining = new System.Windows.Forms.TextBox();
            this.buttonKeywordsDeleteAllKeywordsContaining = new System.Windows.Forms.Button();
            this.buttonKeywordsMakeKeywordsAdFriendly = new System.Windows.Forms.Button();
            this.webBrowserAds = new System.Windows.Forms.WebBrowser();
            this.contextMenuStripKeywords = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemEditKeywordandUrl = new System.Windows.Forms.ToolStripMenuItem();
            groupBoxPromote.SuspendLayout();
            contextMenuStripKeywords.SuspendLayout();
            this.SuspendLayout();
            this.textBoxAddKeyword.Location = new System.Drawing.Point(24, 36);
            this.textBoxAddKeyword.Name = "textBoxAddKeyword";
            this.textBoxAddKeyword.Size = new System.Drawing.Size(260, 20);
            this.textBoxAddKeyword.TabIndex = 0;
            this.buttonAddKeyword.Location = new System.Drawing.Point(290, 36);
            this.buttonAddKeyword.Name = "buttonAddKeyword";
            this.buttonAddKeyword.Size = new System.Drawing.Size(103, 23);
            this.buttonAddKeyword.TabIndex = 1;
            this.buttonAddKeyword.Text = "Add Keyword";
            this.buttonAddKeyword.UseVisualStyleBackColor = true;
            this.buttonAddKeyword.Click += new System.EventHandler(this.buttonAddKeyword_Click);
            this.listViewMainKeywords.CheckBoxes = true;
            this.listViewMainKeywords.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeaderMainKeywords
            });
            this.listViewMainKeywords.FullRowSelect = true;
            this.listViewMainKeywords.GridLines = true;
            this.listViewMainKeywords.Location = new System.Drawing.Point(24, 100);
            this.listViewMainKeywords.MultiSelect = false;
            this.listViewMainKeywords.Name = "listViewMainKeywords";
            this.listViewMainKeywords.Size = new System.Drawing.Size(369, 347);
            this.listViewMainKeywords.TabIndex = 2;
            this.listViewMainKeywords.UseCompatibleStateImageBehavior = false;
            this.listViewMainKeywords.View = System.Windows.Forms.View.Details;
            this.columnHeaderMainKeywords.Text = "Main Keywords";
            this.columnHeaderMainKeywords.Width = 304;
            this.listViewKeywords.CheckBoxes = true;
            this.listViewKeywords.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeaderKeywords,
                this.columnHeaderUrl});
            this.listViewKeywords.ContextMenuStrip = this.contextMenuStripKeywords;
            this.listViewKeywords.FullRowSelect = true;
            this.listViewKeywords.GridLines = true;
            this.listViewKeywords.Location = new System.Drawing.Point(488, 80);
            this.listViewKeywords.MultiSelect = false;
            this.listViewKeywords.Name = "listViewKeywords";
            this.listViewKeywords.Size = new System.Drawing.Size(369, 367);
            this.listViewKeywords.TabIndex = 3;
            this.listViewKeywords.UseCompatibleStateImageBehavior = false;
            this.listViewKeywords.View = System.Windows.Forms.View.Details;
            this.listViewKeywords.DoubleClick += new System.EventHandler(this.listViewKeywords_DoubleClick);
            this.columnHeaderKeywords.Text = "Keywords";
            this.columnHeaderKeywords.Width = 312;
            this.columnHeaderUrl.Text = "Url";
            this.buttonAddToMainKeywordsList.Location = new System.Drawing.Point(488, 582);
            this.buttonAddToMainKeywordsList.Name = "buttonAddToMainKeywordsList";
            this.buttonAddToMainKeywordsList.Size = new System.Drawing.Size(210, 23);
            this.buttonAddToMainKeywordsList.TabIndex = 5;
            this.buttonAddToMainKeywordsList.Text = "Add selected to main keywords list";
            this.buttonAddToMainKeywordsList.UseVisualStyleBackColor = true;
            this.buttonAddToMainKeywordsList.Click += new System.EventHandler(this.buttonAddToMainKeywordsList_Click);
            this.buttonSelectAll.Location = new System.Drawing.Point(488, 482);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(113, 23);
            this.buttonSelectAll.TabIndex = 6;
            this.buttonSelectAll.Text = "Select all";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
            this.buttonSelectNone.Location = new System.Drawing.Point(616, 482);
            this.buttonSelectNone.Name = "buttonSelectNone";
            this.buttonSelectNone.Size = new System.Drawing.Size(113, 23);
            this.buttonSelectNone.TabIndex = 7;
            this.buttonSelectNone.Text = "Select none";
            this.buttonSelectNone.UseVisualStyleBackColor = true;
            this.buttonSelectNone.Click += new System.EventHandler(this.buttonSelectNone_Click);
            this.buttonDeleteSelected.Location = new System.Drawing.Point(744, 482);
            this.buttonDeleteSelected.Name = "buttonDeleteSelected";
            this.buttonDeleteSelected.Size = new System.Drawing.Size(113, 23);
            this.buttonDeleteSelected.TabIndex = 8;
            this.buttonDeleteSelected.Text = "Delete selected";
            this.buttonDeleteSelected.UseVisualStyleBackColor = true;
            this.buttonDeleteSelected.Click += new System.EventHandler(this.buttonDeleteSelected_Click);
            this.buttonStartSearch.Location = new System.Drawing.Point(24, 722);
            this.buttonStartSearch.Name = "buttonStartSearch";
            this.buttonStartSearch.Size = new System.Drawing.Size(126, 23);
            this.buttonStartSearch.TabIndex = 9;
            this.buttonStartSearch.Text = "Start search";
            this.buttonStartSearch.UseVisualStyleBackColor = true;
            this.buttonStartSearch.Click += new System.EventHandler(this.buttonStartSearch_Click);
            this.buttonStopSearch.Location = new System.Drawing.Point(191, 722);
            this.buttonStopSearch.Name = "buttonStopSearch";
            this.buttonStopSearch.Size = new System.Drawing.Size(126, 23);
            this.buttonStopSearch.TabIndex = 10;
            this.buttonStopSearch.Text = "Stop search";
            this.buttonStopSearch.UseVisualStyleBackColor = true;
            this.buttonStopSearch.Click += new System.EventHandler(this.buttonStopSearch_Click);
            this.checkedListBoxSearchProviders.CheckOnClick = true;
            this.checkedListBoxSearchProviders.FormattingEnabled = true;
            this.checkedListBoxSearchProviders.Items.AddRange(new object[] {
                "Google",
                "Yahoo",
                "Bing",
                "Youtube",
                "Ask.com"});
            this.checkedListBoxSearchProviders.Location = new System.Drawing.Point(24, 637);
            this.checkedListBoxSearchProviders.MultiColumn = true;
            this.checkedListBoxSearchProviders.Name = "checkedListBoxSearchProviders";
            this.checkedListBoxSearchProviders.Size = new System.Drawing.Size(210, 79);
            this.checkedListBoxSearchProviders.TabIndex = 11;
            this.checkedListBoxSearchProviders.ThreeDCheckBoxes = true;
            this.buttonExit.Location = new System.Drawing.Point(744, 788);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(113, 23);
            this.buttonExit.TabIndex = 12;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            this.labelSearchProviders.AutoSize = true;
            this.labelSearchProviders.Location = new System.Drawing.Point(21, 621);
            this.labelSearchProviders.Name = "labelSearchProviders";
            this.labelSearchProviders.Size = new System.Drawing.Size(93, 13);
            this.labelSearchProviders.TabIndex = 13;
            this.labelSearchProviders.Text = "Search providers :";
            this.labelKeywordSuggestions.AutoSize = true;
            this.labelKeywordSuggestions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelKeywordSuggestions.Location = new System.Drawing.Point(485, 64);
            this.labelKeywordSuggestions.Name = "labelKeywordSuggestions";
            this.labelKeywordSuggestions.Size = new System.Drawing.Size(136, 13);
            this.labelKeywordSuggestions.TabIndex = 14;
            this.labelKeywordSuggestions.Text = "Keyword Suggestions :";
            this.labelSuggestionsFound.AutoSize = true;
            this.labelSuggestionsFound.Location = new System.Drawing.Point(485, 450);
            this.labelSuggestionsFound.Name = "labelSuggestionsFound";
            this.labelSuggestionsFound.Size = new System.Drawing.Size(101, 13);
            this.labelSuggestionsFound.TabIndex = 15;
            this.labelSuggestionsFound.Text = "Suggestions found :";
            this.buttonSaveSelectedKeywords.Location = new System.Drawing.Point(715, 582);
            this.buttonSaveSelectedKeywords.Name = "buttonSaveSelectedKeywords";
            this.buttonSaveSelectedKeywords.Size = new System.Drawing.Size(142, 23);
            this.buttonSaveSelectedKeywords.TabIndex = 16;
            this.buttonSaveSelectedKeywords.Text = "Save selected keywords";
            this.buttonSaveSelectedKeywords.UseVisualStyleBackColor = true;
            this.buttonSaveSelectedKeywords.Click += new System.EventHandler(this.buttonSaveSelectedKeywords_Click);
            this.buttonLoadKeywordsFromFile.Location = new System.Drawing.Point(24, 71);
            this.buttonLoadKeywordsFromFile.Name = "buttonLoadKeywordsFromFile";
            this.buttonLoadKeywordsFromFile.Size = new System.Drawing.Size(126, 23);
            this.buttonLoadKeywordsFromFile.TabIndex = 17;
            this.buttonLoadKeywordsFromFile.Text = "Load keywords from file";
            this.buttonLoadKeywordsFromFile.UseVisualStyleBackColor = true;
            this.buttonLoadKeywordsFromFile.Click += new System.EventHandler(this.buttonLoadKeywordsFromFile_Click);
            this.checkBoxStealthUrl.AutoSize = true;
            this.checkBoxStealthUrl.Enabled = false;
            this.checkBoxStealthUrl.Location = new System.Drawing.Point(458, 794);
            this.checkBoxStealthUrl.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkBoxStealthUrl.Name = "checkBoxStealthUrl";
            this.checkBoxStealthUrl.Size = new System.Drawing.Size(225, 17);
            this.checkBoxStealthUrl.TabIndex = 19;
            this.checkBoxStealthUrl.Text = "Stealth URL(use a different link each time)";
            this.checkBoxStealthUrl.UseVisualStyleBackColor = true;
            this.checkBoxShortenWebsiteAddress.AutoSize = true;
            this.checkBoxShortenWebsiteAddress.Enabled = false;
            this.checkBoxShortenWebsiteAddress.Location = new System.Drawing.Point(458, 771);
            this.checkBoxShortenWebsiteAddress.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.checkBoxShortenWebsiteAddress.Name = "checkBoxShortenWebsiteAddress";
            this.checkBoxShortenWebsiteAddress.Size = new System.Drawing.Size(142, 17);
            this.checkBoxShortenWebsiteAddress.TabIndex = 18;
            this.checkBoxShortenWebsiteAddress.Text = "Shorten website address";
            this.checkBoxShortenWebsiteAddress.UseVisualStyleBackColor = true;
            this.groupBoxPromote.Controls.Add(this.textBoxPromotionWebsite);
            this.groupBoxPromote.Controls.Add(this.labelPromotionWebsite);
            this.groupBoxPromote.Location = new System.Drawing.Point(24, 760);
            this.groupBoxPromote.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.groupBoxPromote.Name = "groupBoxPromote";
            this.groupBoxPromote.Padding = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.groupBoxPromote.Size = new System.Drawing.Size(364, 63);
            this.groupBoxPromote.TabIndex = 20;
            this.groupBoxPromote.TabStop = false;
            this.groupBoxPromote.Text = "Promote";
            this.textBoxPromotionWebsite.Location = new System.Drawing.Point(8, 31);
            this.textBoxPromotionWebsite.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.textBoxPromotionWebsite.Name = "textBoxPromotionWebsite";
            this.textBoxPromotionWebsite.Size = new System.Drawing.Size(348, 20);
            this.textBoxPromotionWebsite.TabIndex = 2;
            this.labelPromotionWebsite.AutoSize = true;
            this.labelPromotionWebsite.Location = new System.Drawing.Point(5, 16);
            this.labelPromotionWebsite.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPromotionWebsite.Name = "labelPromotionWebsite";
            this.labelPromotionWebsite.Size = new System.Drawing.Size(333, 13);
            this.labelPromotionWebsite.TabIndex = 0;
            this.labelPromotionWebsite.Text = "This is where you will enter the website address you wish to promote :";

            this.buttonMainKeywordsSelectAll.Location = new System.Drawing.Point(24, 482);
            this.buttonMainKeywordsSelectAll.Name = "buttonMainKeywordsSelectAll";
            this.buttonMainKeywordsSelectAll.Size = new System.Drawing.Size(112, 23);
            this.buttonMainKeywordsSelectAll.TabIndex = 21;
            this.buttonMainKeywordsSelectAll.Text = "SelectAll";
            this.buttonMainKeywordsSelectAll.UseVisualStyleBackColor = true;
            this.buttonMainKeywordsSelectAll.Click += new System.EventHandler(this.buttonMainKeywordsSelectAll_Click);

            this.buttonMainKeywordsSelectNone.Location = new System.Drawing.Point(153, 482);
            this.buttonMainKeywordsSelectNone.Name = "buttonMainKeywordsSelectNone";
            this.buttonMainKeywordsSelectNone.Size = new System.Drawing.Size(112, 23);
            this.buttonMainKeywordsSelectNone.TabIndex = 22;
            this.buttonMainKeywordsSelectNone.Text = "Select None";
            this.buttonMainKeywordsSelectNone.UseVisualStyleBackColor = true;
            this.buttonMainKeywordsSelectNone.Click += new System.EventHandler(this.buttonMainKeywordsSelectNone_Click);

            this.buttonMainKeywordsDeleteSelected.Location = new System.Drawing.Point(281, 482);
            this.buttonMainKeywordsDeleteSelected.Name = "buttonMainKeywordsDeleteSelected";
            this.buttonMainKeywordsDeleteSelected.Size = new System.Drawing.Size(112, 23);
            this.buttonMainKeywordsDeleteSelected.TabIndex = 23;
            this.buttonMainKeywordsDeleteSelected.Text = "Delete Selected";
            this.buttonMainKeywordsDeleteSelected.UseVisualStyleBackColor = true;
            this.buttonMainKeywordsDeleteSelected.Click += new System.EventHandler(this.buttonMainKeywordsDeleteSelected_Click);

            this.buttonDeleteAllKeywordsContaining.Location = new System.Drawing.Point(24, 546);
            this.buttonDeleteAllKeywordsContaining.Name = "buttonDeleteAllKeywordsContaining";
            this.buttonDeleteAllKeywordsContaining.Size = new System.Drawing.Size(241, 23);
            this.buttonDeleteAllKeywordsContaining.TabIndex = 24;
            this.buttonDeleteAllKeywordsContaining.Text = "Delete all keywords with the above string";
            this.buttonDeleteAllKeywordsContaining.UseVisualStyleBackColor = true;
            this.buttonDeleteAllKeywordsContaining.Click += new System.EventHandler(this.buttonDeleteAllKeywordsContaining_Click);

            this.buttonMainKeywordsSaveSelectedKeywords.Location = new System.Drawing.Point(24, 582);
            this.buttonMainKeywordsSaveSelectedKeywords.Name = "buttonMainKeywordsSaveSelectedKeywords";
            this.buttonMainKeywordsSaveSelectedKeywords.Size = new System.Drawing.Size(195, 23);
            this.buttonMainKeywordsSaveSelectedKeywords.TabIndex = 25;
            this.buttonMainKeywordsSaveSelectedKeywords.Text = "Save selected keywords";
            this.buttonMainKeywordsSaveSelectedKeywords.UseVisualStyleBackColor = true;
            this.buttonMainKeywordsSaveSelectedKeywords.Click += new System.EventHandler(this.buttonMainKeywordsSaveSelectedKeywords_Click);
            // textBoxMainKeywordsDeleteKeywordsContainingString
            this.textBoxMainKeywordsDeleteKeywordsContainingString.Location = new System.Drawing.Point(24, 520);
            this.textBoxMainKeywordsDeleteKeywordsContainingString.Name = "textBoxMainKeywordsDeleteKeywordsContainingString";
            this.textBoxMainKeywordsDeleteKeywordsContainingString.Size = new System.Drawing.Size(241, 20);
            this.textBoxMainKeywordsDeleteKeywordsContainingString.TabIndex = 26;
            // textBoxKeywordsDeleteKeywordsContaining
            this.textBoxKeywordsDeleteKeywordsContaining.Location = new System.Drawing.Point(488, 520);
            this.textBoxKeywordsDeleteKeywordsContaining.Name = "textBoxKeywordsDeleteKeywordsContaining";
            this.textBoxKeywordsDeleteKeywordsContaining.Size = new System.Drawing.Size(241, 20);
            this.textBoxKeywordsDeleteKeywordsContaining.TabIndex = 27;
            // buttonKeywordsDeleteAllKeywordsContaining
            this.buttonKeywordsDeleteAllKeywordsContaining.Location = new System.Drawing.Point(488, 546);
            this.buttonKeywordsDeleteAllKeywordsContaining.Name = "buttonKeywordsDeleteAllKeywordsContaining";
            this.buttonKeywordsDeleteAllKeywordsContaining.Size = new System.Drawing.Size(221, 23);
            this.buttonKeywordsDeleteAllKeywordsContaining.TabIndex = 28;
            this.buttonKeywordsDeleteAllKeywordsContaining.Text = "Delete all keywords with the above string";
            this.buttonKeywordsDeleteAllKeywordsContaining.UseVisualStyleBackColor = true;
            this.buttonKeywordsDeleteAllKeywordsContaining.Click += new System.EventHandler(this.buttonKeywordsDeleteAllKeywordsContaining_Click);
            // buttonKeywordsMakeKeywordsAdFriendly
            this.buttonKeywordsMakeKeywordsAdFriendly.Location = new System.Drawing.Point(715, 546);
            this.buttonKeywordsMakeKeywordsAdFriendly.Name = "buttonKeywordsMakeKeywordsAdFriendly";
            this.buttonKeywordsMakeKeywordsAdFriendly.Size = new System.Drawing.Size(142, 23);
            this.buttonKeywordsMakeKeywordsAdFriendly.TabIndex = 29;
            this.buttonKeywordsMakeKeywordsAdFriendly.Text = "Convert To Ad-Friendly";
            this.buttonKeywordsMakeKeywordsAdFriendly.UseVisualStyleBackColor = true;
            this.buttonKeywordsMakeKeywordsAdFriendly.Click += new System.EventHandler(this.buttonKeywordsMakeKeywordsAdFriendly_Click);
            // webBrowserAds
            this.webBrowserAds.Location = new System.Drawing.Point(488, 637);
            this.webBrowserAds.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserAds.Name = "webBrowserAds";
            this.webBrowserAds.ScriptErrorsSuppressed = true;
            this.webBrowserAds.Size = new System.Drawing.Size(369, 108);
            this.webBrowserAds.TabIndex = 30;
            this.webBrowserAds.Url = new System.Uri("http://ads-host.example/ads.html", System.UriKind.Absolute);
            // contextMenuStripKeywords
            this.contextMenuStripKeywords.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemEditKeywordandUrl});
            this.contextMenuStripKeywords.Name = "contextMenuStripKeywords";
            this.contextMenuStripKeywords.Size = new System.Drawing.Size(95, 26);
            this.toolStripMenuItemEditKeywordandUrl.Name = "toolStripMenuItemEditKeywordandUrl";
            this.toolStripMenuItemEditKeywordandUrl.Size = new System.Drawing.Size(94, 22);
            this.toolStripMenuItemEditKeywordandUrl.Text = "Edit";
            this.toolStripMenuItemEditKeywordandUrl.Click += new System.EventHandler(this.toolStripMenuItemEditKeywordandUrl_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(882, 851);
            this.Controls.Add(this.webBrowserAds);
            this.Controls.Add(this.buttonKeywordsMakeKeywordsAdFriendly);
            this.Controls.Add(this.buttonKeywordsDeleteAllKeywordsContaining);
            this.Controls.Add(this.textBoxKeywordsDeleteKeywordsContaining);
            this.Controls.Add(this.textBoxMainKeywordsDeleteKeywordsContainingString);
            this.Controls.Add(this.buttonMainKeywordsSaveSelectedKeywords);
            this.Controls.Add(this.buttonDeleteAllKeywordsContaining);
            this.Controls.Add(this.buttonMainKeywordsDeleteSelected);
            this.Controls.Add(this.buttonMainKeywordsSelectNone);
            this.Controls.Add(this.buttonMainKeywordsSelectAll);
            this.Controls.Add(this.groupBoxPromote);
            this.Controls.Add(this.checkBoxStealthUrl);
            this.Controls.Add(this.checkBoxShortenWebsiteAddress);
            this.Controls.Add(this.buttonLoadKeywordsFromFile);
            this.Controls.Add(this.buttonSaveSelectedKeywords);
            this.Controls.Add(this.labelSuggestionsFound);
            this.Controls.Add(this.labelKeywordSuggestions);
            this.Controls.Add(this.labelSearchProviders);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.checkedListBoxSearchProviders);
            this.Controls.Add(this.buttonStopSearch);
            this.Controls.Add(this.buttonStartSearch);
            this.Controls.Add(this.buttonDeleteSelected);
            this.Controls.Add(this.buttonSelectNone);
            this.Controls.Add(this.buttonSelectAll);
            this.Controls.Add(this.buttonAddToMainKeywordsList);
            this.Controls.Add(this.listViewKeywords);
            this.Controls.Add(this.listViewMainKeywords);
            this.Controls.Add(this.buttonAddKeyword);
            this.Controls.Add(this.textBoxAddKeyword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SEO Keyword Generator";
            groupBoxPromote.ResumeLayout(false);
            groupBoxPromote.PerformLayout();
            contextMenuStripKeywords.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Source of the number appended to the promotion text when the stealth option is checked.
        /// </summary>
        private Random rand = new Random();
        /// <summary>
        /// Picks which shortening service shortenUrl asks first.
        /// </summary>
        private Random random = new Random();

        public MainForm() {
            InitializeComponent();
            // With this check off, the worker can read the provider list, checkboxes and promotion
            // text box directly; adding rows and updating the count label still go through Invoke.
            Form.CheckForIllegalCrossThreadCalls = false;
        }
        private void buttonAddKeyword_Click(object sender, EventArgs e) {
            // Empty text is skipped. Duplicates are not checked, so the same seed can be added
            // twice and will then be searched twice.
            if (!string.IsNullOrEmpty(textBoxAddKeyword.Text))
                listViewMainKeywords.Items.Add(textBoxAddKeyword.Text);
        }
        private void buttonSelectAll_Click(object sender, EventArgs e) {
            foreach (ListViewItem listViewItem in listViewKeywords.Items)
                listViewItem.Checked = true;
        }
        private void buttonSelectNone_Click(object sender, EventArgs e) {
            foreach (ListViewItem listViewItem in listViewKeywords.Items)
                listViewItem.Checked = false;
        }
        private void buttonDeleteSelected_Click(object sender, EventArgs e) {
            // Walking CheckedItems from the end keeps the lower indexes valid as each removal
            // shrinks that collection.
            for (int i = listViewKeywords.CheckedItems.Count - 1; i >= 0; i--)
                listViewKeywords.Items.Remove(listViewKeywords.CheckedItems[i]);
        }
        private void buttonAddToMainKeywordsList_Click(object sender, EventArgs e) {
            // Only the phrase column is copied; the URL column stays behind in the right list.
            foreach (ListViewItem listViewItem in listViewKeywords.CheckedItems)
                listViewMainKeywords.Items.Add(listViewItem.SubItems[0].Text);
        }
        /// <summary>
        /// Runs on searchThread. For every seed it asks each checked provider in a fixed order
        /// (Google, Yahoo, Bing, Youtube, Ask.com) and appends one row per parsed suggestion, so
        /// rows arrive grouped by seed, then by provider.
        /// </summary>
        private void search() {
            foreach (ListViewItem listViewItem in searchKeywords) {
                string key = listViewItem.Text;
                HtmlWebPage html = new HtmlWebPage();
                string source = "";
                // Each provider block has its own try with an empty catch. A network error, or a
                // reply the string cutting cannot handle, ends only that provider's parsing for
                // the current seed; rows already added stay, and the loop moves on.
                if (checkedListBoxSearchProviders.CheckedItems.Contains("Google")) {
                    //this is google
                    try {
                        html.URL = "http://clients1.google.com/complete/search?hl=en&q=" + key + "&cp=" + key.Length;
                        source = html.getWebPage();
                        // Finds every quote followed by the seed, ignoring case, and takes the
                        // text up to the next quote as the tail. Example: seed "red" and reply
                        // text "red shoes" in quotes gives i1 just after the seed, i2 at the
                        // closing quote, tail " shoes", phrase "red shoes". If no closing quote
                        // follows, IndexOf returns -1, Substring throws and the catch ends this
                        // provider.
                        Regex r = new Regex("\"" + Regex.Escape(key), RegexOptions.IgnoreCase);
                        MatchCollection mc = r.Matches(source);
                        foreach (Match m in mc) {
                            int i1 = m.Index + m.Length;
                            int i2 = source.IndexOf("\"", i1);
                            string newKey = source.Substring(i1, i2 - i1);
                            // The seed as typed is put back in front, so the phrase keeps the
                            // user's casing for the matched part.
                            newKey = key + newKey;
                            // Drops the seed echoed back on its own, where the tail between the
                            // seed and the quote is empty.
                            if (newKey != key) {
                                string promoteWebsite = textBoxPromotionWebsite.Text;
                                if (checkBoxStealthUrl.Checked)
                                    promoteWebsite += "?ads=" + rand.Next(1, 9999999);
                                if (checkBoxShortenWebsiteAddress.Checked)
                                    promoteWebsite = shortenUrl(promoteWebsite);
                                ListViewItem item = new ListViewItem(newKey);
                                item.SubItems.Add(promoteWebsite);
                                // The item is built on the worker but added on the UI thread.
                                // Invoke waits for the delegate to run, so the count label always
                                // reflects the list at that moment.
                                this.Invoke((MethodInvoker)delegate {
                                    listViewKeywords.Items.Add(item);
                                    labelSuggestionsFound.Text = "Suggestions found : " + listViewKeywords.Items.Count;
                                });
                            }
                        }
                    } catch { }
                }
                if (checkedListBoxSearchProviders.CheckedItems.Contains("Yahoo")) {
                    //this is yahoo
                    try {
                        html.URL = "http://sugg.search.yahoo.com/gossip-us-fp/?nresults=10&queryfirst=2&output=xml&version=&command=" + key;
                        source = html.getWebPage();
                        // Yahoo's XML reply carries each suggestion in a k attribute. The whole
                        // attribute value is taken as the phrase, with no seed prefix and no check
                        // against the seed.
                        Regex r = new Regex("<s k\\=\"");
                        MatchCollection mc = r.Matches(source);
                        foreach (Match m in mc) {
                            int i1 = m.Index + m.Length;
                            int i2 = source.IndexOf("\"", i1);
                            string newKey = source.Substring(i1, i2 - i1);
                            string promoteWebsite = textBoxPromotionWebsite.Text;
                            if (checkBoxStealthUrl.Checked)
                                promoteWebsite += "?ads=" + rand.Next(1, 9999999);
                            if (checkBoxShortenWebsiteAddress.Checked)
                                promoteWebsite = shortenUrl(promoteWebsite);
                            ListViewItem item = new ListViewItem(newKey);
                            item.SubItems.Add(promoteWebsite);
                            this.Invoke((MethodInvoker)delegate {
                                listViewKeywords.Items.Add(item);
                                labelSuggestionsFound.Text = "Suggestions found : " + listViewKeywords.Items.Count;
                            });
                        }
                    } catch { }
                }
                if (checkedListBoxSearchProviders.CheckedItems.Contains("Bing")) {
                    //this is bing
                    try {
                        html.URL = "http://api.bing.com/qsonhs.aspx?FORM=ASAPIH&mkt=en-US&opt=ehl&type=cb&cb=sa_inst.setData&q=" + key;
                        source = html.getWebPage();
                        // Bing's reply holds suggestions as "Txt":"… values; matching includes the
                        // seed so that only the tail after it is cut out.
                        Regex r = new Regex("\"Txt\":\"" + Regex.Escape(key), RegexOptions.IgnoreCase);
                        MatchCollection mc = r.Matches(source);
                        foreach (Match m in mc) {
                            int i1 = m.Index + m.Length;
                            int i2 = source.IndexOf("\"", i1);
                            string newKey = source.Substring(i1, i2 - i1);
                            newKey = key + newKey;
                            // Bing marks the completed part with strong tags inside the value, and
                            // these are stripped after the seed is put back in front.
                            newKey = newKey.Replace("<strong>", "").Replace("</strong>", "");
                            if (newKey != key) {
                                string promoteWebsite = textBoxPromotionWebsite.Text;
                                if (checkBoxStealthUrl.Checked)
                                    promoteWebsite += "?ads=" + rand.Next(1, 9999999);
                                if (checkBoxShortenWebsiteAddress.Checked)
                                    promoteWebsite = shortenUrl(promoteWebsite);
                                ListViewItem item = new ListViewItem(newKey);
                                item.SubItems.Add(promoteWebsite);
                                this.Invoke((MethodInvoker)delegate {
                                    listViewKeywords.Items.Add(item);
                                    labelSuggestionsFound.Text = "Suggestions found : " + listViewKeywords.Items.Count;
                                });
                            }
                        }
                    } catch { }
                }
                if (checkedListBoxSearchProviders.CheckedItems.Contains("Youtube")) {
                    //this is youtube
                    try {
                        html.URL = "http://suggestqueries.google.com/complete/search?hl=en&ds=yt&client=youtube&hjson=t&jsonp=window.yt.www.suggest.handleResponse&q=" + key + "&cp=" + key.Length;
                        source = html.getWebPage();
                        // Same cutting as the Google block, applied to the Youtube JSONP reply.
                        Regex r = new Regex("\"" + Regex.Escape(key), RegexOptions.IgnoreCase);
                        MatchCollection mc = r.Matches(source);
                        foreach (Match m in mc) {
                            int i1 = m.Index + m.Length;
                            int i2 = source.IndexOf("\"", i1);
                            string newKey = source.Substring(i1, i2 - i1);
                            newKey = key + newKey;
                            if (newKey != key) {
                                string promoteWebsite = textBoxPromotionWebsite.Text;
                                if (checkBoxStealthUrl.Checked)
                                    promoteWebsite += "?ads=" + rand.Next(1, 9999999);
                                if (checkBoxShortenWebsiteAddress.Checked)
                                    promoteWebsite = shortenUrl(promoteWebsite);
                                ListViewItem item = new ListViewItem(newKey);
                                item.SubItems.Add(promoteWebsite);
                                this.Invoke((MethodInvoker)delegate {
                                    listViewKeywords.Items.Add(item);
                                    labelSuggestionsFound.Text = "Suggestions found : " + listViewKeywords.Items.Count;
                                });
                            }
                        }
                    } catch { }
                }
                if (checkedListBoxSearchProviders.CheckedItems.Contains("Ask.com")) {
                    //this is ask.com
                    try {
                        html.URL = "http://ss.ask.com/query?fn=suggestCallBack&q=" + key + "&sstype=prefix&noCacheIE=";
                        source = html.getWebPage();
                        // The Ask.com reply is a JavaScript string, so the quotes around suggest
                        // appear there as backslash-quote, and the pattern matches those literal
                        // backslashes. The text after the closing span, up to the next quote,
                        // becomes the tail. This block keeps the echoed seed, having no equality
                        // check.
                        Regex r = new Regex("<span class=\\\\\"suggest\\\\\">" + Regex.Escape(key) + "</span>", RegexOptions.IgnoreCase);
                        MatchCollection mc = r.Matches(source);
                        foreach (Match m in mc) {
                            int i1 = m.Index + m.Length;
                            int i2 = source.IndexOf("\"", i1);
                            string newKey = source.Substring(i1, i2 - i1);
                            newKey = key + newKey;
                            string promoteWebsite = textBoxPromotionWebsite.Text;
                            if (checkBoxStealthUrl.Checked)
                                promoteWebsite += "?ads=" + rand.Next(1, 9999999);
                            if (checkBoxShortenWebsiteAddress.Checked)
                                promoteWebsite = shortenUrl(promoteWebsite);
                            ListViewItem item = new ListViewItem(newKey);
                            item.SubItems.Add(promoteWebsite);
                            this.Invoke((MethodInvoker)delegate {
                                listViewKeywords.Items.Add(item);
                                labelSuggestionsFound.Text = "Suggestions found : " + listViewKeywords.Items.Count;
                            });
                        }
                    } catch { }
                }
            }
            // Reached only once every seed has been processed. An aborted worker never gets here,
            // which is why the Stop handler re-enables Start itself.
            this.Invoke((MethodInvoker)delegate { buttonStartSearch.Enabled = true; });
        }
        private void buttonStartSearch_Click(object sender, EventArgs e) {
            searchKeywords = new ListViewItem[listViewMainKeywords.Items.Count];
            // The array holds the same ListViewItem objects, so the worker reads each seed's Text
            // from them; only the set of items is frozen.
            listViewMainKeywords.Items.CopyTo(searchKeywords, 0);
            searchThreadStart = new ThreadStart(search);
            searchThread = new Thread(searchThreadStart);
            searchThread.Start();
            // Disabling Start keeps a second worker from being created while one runs; search
            // turns it back on when it finishes.
            buttonStartSearch.Enabled = false;
        }
        private void buttonStopSearch_Click(object sender, EventArgs e) {
            if (searchThread != null)
                if (searchThread.IsAlive) {
                    // Join blocks the UI thread until the aborted worker has actually ended.
                    searchThread.Abort();
                    searchThread.Join();
                }
            buttonStartSearch.Enabled = true;
        }
        private void buttonExit_Click(object sender, EventArgs e) {
            if (searchThread != null)
                if (searchThread.IsAlive) {
                    // The worker is stopped first so that it is no longer running when the
                    // application shuts down.
                    searchThread.Abort();
                    searchThread.Join();
                }
            Application.Exit();
        }
        private void buttonSaveSelectedKeywords_Click(object sender, EventArgs e) {
            SaveFileDialog save = new SaveFileDialog();
            save.AddExtension = true;
            save.OverwritePrompt = true;
            save.FileName = "keywords.txt";
            save.DefaultExt = "Text files(*.txt)|*.txt";
            save.Filter = "Text files(*.txt)|*.txt";
            if (save.ShowDialog() == DialogResult.OK) {
                // Each checked row is written as the phrase alone when its URL column is empty,
                // and otherwise as phrase, a spaced dash, then the URL.
                StreamWriter sw = new StreamWriter(save.OpenFile());
                foreach (ListViewItem item in listViewKeywords.CheckedItems)
                    if (string.IsNullOrEmpty(item.SubItems[1].Text))
                        sw.WriteLine(item.SubItems[0].Text);
                    else
                        sw.WriteLine("{0} - {1}", item.SubItems[0].Text, item.SubItems[1].Text);
                // Closing the writer flushes it and closes the stream that OpenFile returned.
                sw.Close();
            }
        }
        private void buttonLoadKeywordsFromFile_Click(object sender, EventArgs e) {
            OpenFileDialog loadKeywords = new OpenFileDialog();
            loadKeywords.DefaultExt = "Text files(*.txt)|*.txt";
            loadKeywords.Filter = "Text files(*.txt)|*.txt";
            loadKeywords.Multiselect = false;
            if (loadKeywords.ShowDialog() == DialogResult.OK) {
                StreamReader sr = new StreamReader(loadKeywords.OpenFile());
                string line = "";
                // Every line becomes a main keyword, blank lines included, unlike the Add button,
                // which skips empty text.
                while ((line = sr.ReadLine()) != null)
                    listViewMainKeywords.Items.Add(line);
                sr.Close();
            }
        }

        /// <summary>
        /// Returns a shortened form of url scraped from a shortening service's result page, or an
        /// empty string. Each case finds a marker text in the page, then the first link after it,
        /// ending at the next quote or angle bracket. A marker that is missing yields -1, the next
        /// IndexOf throws, and control falls to the bit.ly fallback.
        /// </summary>
        private string shortenUrl(string url) {
            // Random.Next(1, 10) yields 1 through 9, and only the case with that number runs.
            int randomIndex = random.Next(1, 10);
            string shortenedUrl = "";
            string all;
            int i1, i2;
            try {
                switch (randomIndex) {
                    case 1:
                        all = getWebpage("http://bit.ly/?url=" + url + "&keyword=&s=");
                        // Searches from the marker onward, so an earlier link elsewhere on the
                        // page is never picked up.
                        i1 = all.IndexOf("http://", all.IndexOf("id=\"shortened-url\""));
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 2:
                        // Posts the form with a referer and asks for HTTP/1.0 through the "10"
                        // argument; the other cases pass an empty version and keep the default.
                        all = getWebpage("http://is.gd/create.php", "URL=" + url, "http://is.gd/", "10");
                        i1 = all.IndexOf("http://", all.IndexOf("Your is.gd shortened URL is"));
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 3:
                        all = getWebpage("http://www.urlpire.com/index.php", "u_advanced=&u=" + url + "&submit=Create+Short+URL", "http://www.urlpire.com/", "");
                        i1 = all.IndexOf("http://", all.IndexOf("Your short URL is ready to use"));
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 4:
                        all = getWebpage("http://doiop.com/", "url=" + url + "&Submit=Make+it%21&pkey=", "http://doiop.com/", "");
                        // Adding 9 skips the characters of <a href=" so the slice starts at the
                        // link itself.
                        i1 = all.IndexOf("<a href=\"http", all.IndexOf("value=\"Make it!\"")) + 9;
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 5:
                        all = getWebpage("http://www.digipills.com/tinylink/ajout.php", "lurl=" + url, "http://www.digipills.com/tinylink/introsafe.htm", "");
                        i1 = all.IndexOf("http://", all.IndexOf("just got converted into a Tinylink:"));
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 6:
                        all = getWebpage("http://smallr.com/url/make", "url=" + url + "&submit=submit", "http://smallr.com/", "");
                        // The match includes the > before the link; adding 1 drops it, and the
                        // slice ends at the next <.
                        i1 = all.IndexOf(">http://", all.IndexOf("id=\"shortUrl\"")) + 1;
                        i2 = all.IndexOf("<", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 7:
                        all = getWebpage("http://rubyurl.com/rubyurl/remote", "link%5Bwebsite_url%5D=" + url + "&commit=Go%21", "http://rubyurl.com/home", "");
                        i1 = all.IndexOf("http://", all.IndexOf("Here is your RubyURL"));
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 8:
                        all = getWebpage("http://myurl.in/", "rnd=&fullurl=" + url + "&submit=Make+it+short%21&keyword=", "http://myurl.in/", "");
                        // Adding 6 skips href=" so the slice starts at the link value.
                        i1 = all.IndexOf("href=\"", all.IndexOf("you can also use:")) + 6;
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 9:
                        all = getWebpage("http://snipurl.com/site/index", "url=" + url + "&submit1=Snip+it%21&nickname=&private_key=&title=&mode=i&current_alias=&hash=", "http://snipurl.com/site/index", "");
                        i1 = all.IndexOf("http://", all.IndexOf("class=\"snipped textsnipped\""));
                        i2 = all.IndexOf("\"", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                    case 10:
                        all = getWebpage("http://simurl.com/create.php", "theurl=" + url + "&submit=Give+me+my+free+SimURL%21", "http://simurl.com/", "");
                        i1 = all.IndexOf("http://", all.IndexOf("Here is your SimURL"));
                        i2 = all.IndexOf("<", i1);
                        shortenedUrl = all.Substring(i1, i2 - i1);
                        break;
                }
            } catch {
                // Any failure in the chosen case, including when bit.ly was the chosen one, leads
                // to a single retry with bit.ly.
                all = "";
                try {
                    all = getWebpage("http://bit.ly/?url=" + url + "&keyword=&s=");
                    i1 = all.IndexOf("http://", all.IndexOf("id=\"shortened-url\""));
                    i2 = all.IndexOf("\"", i1);
                    shortenedUrl = all.Substring(i1, i2 - i1);
                } catch {
                    // Both attempts failed; callers then store an empty URL column.
                    shortenedUrl = "";
                }
            }
            return shortenedUrl;
        }
        /// <summary>
        /// Plain GET that follows redirects and returns the whole response body read as text; any
        /// network or HTTP error propagates to the caller.
        /// </summary>
        private string getWebpage(string url) {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.AllowAutoRedirect = true;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream());
            string source = sr.ReadToEnd();
            sr.Close();
            response.Close();
            return source;
        }
        /// <summary>
        /// POST of dataToPost as a form-encoded UTF-8 body with a browser user agent and a fresh
        /// cookie container. protocolVersion "10" or "11" selects HTTP/1.0 or 1.1, and any other
        /// string keeps the request's default.
        /// </summary>
        private string getWebpage(string url, string dataToPost, string referer, string protocolVersion) {
            byte[] data = Encoding.UTF8.GetBytes(dataToPost);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US; rv:1.9) Gecko/2008052906 Firefox/3.0";
            request.ContentType = "application/x-www-form-urlencoded";
            request.AllowAutoRedirect = true;
            request.CookieContainer = new CookieContainer();
            // ContentLength must be set before GetRequestStream; it is the byte count of the UTF-8
            // body, not the string length.
            request.ContentLength = data.Length;
            request.Referer = referer;
            if (protocolVersion == "10")
                request.ProtocolVersion = HttpVersion.Version10;
            if (protocolVersion == "11")
                request.ProtocolVersion = HttpVersion.Version11;
            Stream s = request.GetRequestStream();
            // The body is written before GetResponse, which sends the request.
            s.Write(data, 0, data.Length);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream());
            string source = sr.ReadToEnd();
            sr.Close();
            response.Close();
            s.Close();
            return source;
        }

        private void buttonMainKeywordsSelectAll_Click(object sender, EventArgs e) {
            foreach (ListViewItem listViewItem in listViewMainKeywords.Items)
                listViewItem.Checked = true;
        }

        private void buttonMainKeywordsSelectNone_Click(object sender, EventArgs e) {
            foreach (ListViewItem listViewItem in listViewMainKeywords.Items)
                listViewItem.Checked = false;
        }

        private void buttonMainKeywordsDeleteSelected_Click(object sender, EventArgs e) {
            // Walking CheckedItems from the end keeps the lower indexes valid as items are
            // removed.
            for (int i = listViewMainKeywords.CheckedItems.Count - 1; i >= 0; i--)
                listViewMainKeywords.Items.Remove(listViewMainKeywords.CheckedItems[i]);
        }

        private void buttonMainKeywordsSaveSelectedKeywords_Click(object sender, EventArgs e) {
            SaveFileDialog save = new SaveFileDialog();
            save.AddExtension = true;
            save.OverwritePrompt = true;
            save.FileName = "main keywords.txt";
            save.DefaultExt = "Text files(*.txt)|*.txt";
            save.Filter = "Text files(*.txt)|*.txt";
            if (save.ShowDialog() == DialogResult.OK) {
                StreamWriter sw = new StreamWriter(save.OpenFile());
                // Only the phrase column is written; main keywords have no URL.
                foreach (ListViewItem item in listViewMainKeywords.CheckedItems)
                    sw.WriteLine(item.SubItems[0].Text);
                sw.Close();
            }
        }

        private void buttonDeleteAllKeywordsContaining_Click(object sender, EventArgs e) {
            // Matching is a case-sensitive substring test, and an empty filter does nothing.
            if (!string.IsNullOrEmpty(textBoxMainKeywordsDeleteKeywordsContainingString.Text))
                for (int counter = 0; counter < listViewMainKeywords.Items.Count; counter++) {
                    if (listViewMainKeywords.Items[counter].SubItems[0].Text.Contains(textBoxMainKeywordsDeleteKeywordsContainingString.Text)) {
                        // Removing shifts the next item into the current index. The decrement
                        // makes the loop test that index again: with items "a x", "b x", "c" and
                        // filter "x", index 0 is removed twice, then "c" at index 0 is kept.
                        listViewMainKeywords.Items.Remove(listViewMainKeywords.Items[counter]);
                        counter--;
                    }
                }
        }

        private void buttonKeywordsDeleteAllKeywordsContaining_Click(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(textBoxKeywordsDeleteKeywordsContaining.Text))
                for (int counter = 0; counter < listViewKeywords.Items.Count; counter++) {
                    // Same removal walk as the main-list filter, applied to the phrase column of
                    // the suggestion rows.
                    if (listViewKeywords.Items[counter].SubItems[0].Text.Contains(textBoxKeywordsDeleteKeywordsContaining.Text)) {
                        listViewKeywords.Items.Remove(listViewKeywords.Items[counter]);
                        counter--;
                    }
                }
        }

        /// <summary>
        /// Uppercases the first character and every character that follows a space, leaving the
        /// others as they are: "red shoes sale" becomes "Red Shoes Sale". Null or empty input
        /// returns an empty string.
        /// </summary>
        private string capitalizeFirstLettersOfEachWord(string text) {
            string capitalized = "";
            if (!string.IsNullOrEmpty(text)) {
                char[] characters = text.ToCharArray();
                characters[0] = char.ToUpper(characters[0]);
                for (int counter = 1; counter < characters.Length; counter++) {
                    // Only a space counts as a word break, so "red-shoes" stays "Red-shoes" and a
                    // tab is not a break.
                    if (characters[counter - 1] == ' ')
                        characters[counter] = char.ToUpper(characters[counter]);
                }
                for (int counter = 0; counter < characters.Length; counter++) {
                    // Inserting at the current length is an append, so this rebuilds the string
                    // one character at a time in order.
                    capitalized = capitalized.Insert(counter, characters[counter].ToString());
                }
            }
            return capitalized;
        }

        private void buttonKeywordsMakeKeywordsAdFriendly_Click(object sender, EventArgs e) {
            for (int counter = 0; counter < listViewKeywords.Items.Count; counter++) {
                // Applies to every row, checked or not, and changes only the phrase column.
                listViewKeywords.Items[counter].SubItems[0].Text = capitalizeFirstLettersOfEachWord(listViewKeywords.Items[counter].SubItems[0].Text);
            }
        }

        /// <summary>
        /// Target of the Edit form's save callback; it overwrites both columns of the row it was
        /// given.
        /// </summary>
        private void saveEditedKeywordandUrl(ListViewItem item, string keyword, string url) {
            item.SubItems[0].Text = keyword;
            item.SubItems[1].Text = url;
        }

        private void listViewKeywords_DoubleClick(object sender, EventArgs e) {
            if (listViewKeywords.SelectedItems.Count != 0) {
                ListViewItem item = listViewKeywords.SelectedItems[0];
                // Opens Edit pre-filled with the selected row's phrase and URL.
                Edit edit = new Edit(listViewKeywords.SelectedItems[0].SubItems[0].Text, listViewKeywords.SelectedItems[0].SubItems[1].Text);
                // The delegate captures the row itself, not the selection, so a save still updates
                // the right row after the selection changes.
                edit.save = delegate(string keyword, string url) { saveEditedKeywordandUrl(item, keyword, url); };
                // Show is non-modal, so several edit windows can be open at once, each bound to
                // its own row.
                edit.Show();
            }
        }

        private void toolStripMenuItemEditKeywordandUrl_Click(object sender, EventArgs e) {
            if (listViewKeywords.SelectedItems.Count != 0) {
                ListViewItem item = listViewKeywords.SelectedItems[0];
                // Same as the double-click path, reached from the list's context menu; does
                // nothing when no row is selected.
                Edit edit = new Edit(listViewKeywords.SelectedItems[0].SubItems[0].Text, listViewKeywords.SelectedItems[0].SubItems[1].Text);
                edit.save = delegate(string keyword, string url) { saveEditedKeywordandUrl(item, keyword, url); };
                edit.Show();
            }
        }
    }
}
