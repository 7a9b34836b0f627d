namespace CaltaTor.MicomTool.License.Gui
{
    partial class LicenseManagerForm
    {
        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.licenseListBox = new System.Windows.Forms.ListBox();
            this.detailTextBox = new System.Windows.Forms.TextBox();
            this.keyTextBox = new System.Windows.Forms.TextBox();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // licenseListBox
            // 
            this.licenseListBox.Location = new System.Drawing.Point(12, 12);
            this.licenseListBox.Name = "licenseListBox";
            this.licenseListBox.Size = new System.Drawing.Size(360, 108);
            // 
            // detailTextBox
            // 
            this.detailTextBox.Location = new System.Drawing.Point(12, 126);
            this.detailTextBox.Multiline = true;
            this.detailTextBox.Name = "detailTextBox";
            this.detailTextBox.ReadOnly = true;
            this.detailTextBox.Size = new System.Drawing.Size(360, 48);
            // 
            // keyTextBox
            // 
            this.keyTextBox.Location = new System.Drawing.Point(12, 182);
            this.keyTextBox.Name = "keyTextBox";
            this.keyTextBox.Size = new System.Drawing.Size(279, 20);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(297, 180);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.Text = "Add";
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(216, 214);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(75, 23);
            this.removeButton.Text = "Remove";
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(297, 214);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.Text = "Close";
            // 
            // LicenseManagerForm
            // 
            this.AcceptButton = this.addButton;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(384, 249);
            this.Controls.Add(this.licenseListBox);
            this.Controls.Add(this.detailTextBox);
            this.Controls.Add(this.keyTextBox);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseManagerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "License Manager";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        internal System.Windows.Forms.ListBox licenseListBox;
        internal System.Windows.Forms.TextBox detailTextBox;
        internal System.Windows.Forms.TextBox keyTextBox;
        internal System.Windows.Forms.Button addButton;
        internal System.Windows.Forms.Button removeButton;
        internal System.Windows.Forms.Button closeButton;
    }
}
