/*
 * Shows a fixed-size dialog prefilled with a keyword and URL. Clicking Save hands both edited
 * texts to the save delegate, then closes the dialog.
 */
using System;
using System.Windows.Forms;
namespace Keyword_Scraper {
    public class Edit : Form {
        #region Componets
        private Label labelKeyword;
        private TextBox textBoxKeyword;
        private Label labelUrl;
        private TextBox textBoxUrl;
        private Button buttonSave;

        private void InitializeComponent() {
            this.labelKeyword = new System.Windows.Forms.Label();
            this.textBoxKeyword = new System.Windows.Forms.TextBox();
            this.labelUrl = new System.Windows.Forms.Label();
            this.textBoxUrl = new System.Windows.Forms.TextBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.labelKeyword.AutoSize = true;
            this.labelKeyword.Location = new System.Drawing.Point(12, 9);
            this.labelKeyword.Name = "labelKeyword";
            this.labelKeyword.Size = new System.Drawing.Size(54, 13);
            this.labelKeyword.TabIndex = 0;
            this.labelKeyword.Text = "Keyword :";
            this.textBoxKeyword.Location = new System.Drawing.Point(15, 25);
            this.textBoxKeyword.Name = "textBoxKeyword";
            this.textBoxKeyword.Size = new System.Drawing.Size(348, 20);
            this.textBoxKeyword.TabIndex = 1;
            this.labelUrl.AutoSize = true;
            this.labelUrl.Location = new System.Drawing.Point(12, 53);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(26, 13);
            this.labelUrl.TabIndex = 2;
            this.labelUrl.Text = "Url :";
            this.textBoxUrl.Location = new System.Drawing.Point(15, 69);
            this.textBoxUrl.Name = "textBoxUrl";
            this.textBoxUrl.Size = new System.Drawing.Size(348, 20);
            this.textBoxUrl.TabIndex = 3;
            this.buttonSave.Location = new System.Drawing.Point(250, 100);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(113, 23);
            this.buttonSave.TabIndex = 4;
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(378, 135);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.textBoxUrl);
            this.Controls.Add(this.labelUrl);
            this.Controls.Add(this.textBoxKeyword);
            this.Controls.Add(this.labelKeyword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Edit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public delegate void SaveEditedKeywordandUrl(string keyword, string url);
        public SaveEditedKeywordandUrl save;

        public Edit(string keyword, string url) {
            InitializeComponent();
            textBoxKeyword.Text = keyword;
            textBoxUrl.Text = url;
        }
        private void buttonSave_Click(object sender, EventArgs e) {
            // save is invoked without a null check, so the caller must assign it before the dialog
            // is shown.
            save(textBoxKeyword.Text, textBoxUrl.Text);
            this.Close();
        }
    }
}
