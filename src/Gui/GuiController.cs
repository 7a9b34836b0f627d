/*
 * Wraps the licence manager form. The form's activation and its add, select and remove actions are
 * raised as this class's events. The host answers by updating the list through ResetLicenseKeys,
 * AddLicenseKey and RemoveLicenseKey. ShowLicenseKeys fills the list and blocks until the dialog
 * closes. Dispose releases the form, so the controller cannot be shown again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CaltaTor.MicomTool.License.Gui
{
    class GuiController : IDisposable
    {
        #region 変数定義
        private readonly LicenseManagerForm form = new LicenseManagerForm();
        #endregion

        #region イベント
        internal event EventHandler Activated;
        internal event EventHandler<SubmitLicenseKeyEventArgs> LicenseKeySubmitted;
        internal event EventHandler<SelectLicenseKeyEventArgs> LicenseKeySelected;
        internal event EventHandler<RemoveLicenseKeyEventArgs> LicenseKeyRemoved;
        #endregion

        #region コンストラクタ
        internal GuiController()
        {
            // The event is raised with the controller as sender rather than the form.
            form.Activated += (sender, e) => Activated?.Invoke(this, e);
            form.addButton.Click += addButton_Click;
            form.licenseListBox.SelectedIndexChanged += licenseListBox_SelectedIndexChanged;
            form.removeButton.Click += removeButton_Click;
        }
        #endregion

        #region メソッド
        internal void ShowLicenseKeys(IEnumerable<string> names)
        {
            ResetLicenseKeys(names);
            // Modal: returns only after the dialog closes, for example through the Close button,
            // which is the form's cancel button.
            form.ShowDialog();
        }

        internal void ResetLicenseKeys(IEnumerable<string> names)
        {
            form.licenseListBox.Items.Clear();
            // The detail box is emptied too, because no entry is selected after a reset.
            form.detailTextBox.Clear();

            // A null sequence leaves the list empty.
            foreach (string name in names ?? new string[0])
            {
                form.licenseListBox.Items.Add(name);
            }
        }

        internal void AddLicenseKey(string name)
        {
            form.licenseListBox.Items.Add(name);
        }

        internal void RemoveLicenseKey(string name)
        {
            // Removes the first entry equal to the name.
            form.licenseListBox.Items.Remove(name);
        }

        /// <summary>
        /// Static, so it can report problems without showing the form.
        /// </summary>
        internal static void ShowWarning(string body, string title)
        {
            MessageBox.Show(body, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        internal static void ShowError(string body, string title)
        {
            MessageBox.Show(body, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            var args = new SubmitLicenseKeyEventArgs { LicenseKey = form.keyTextBox.Text };

            // The handler decides whether the key was taken, and the list is not touched here;
            // handlers add entries through AddLicenseKey.
            LicenseKeySubmitted?.Invoke(this, args);

            // The text stays unless a handler asks to clear it, so a refused key remains for
            // correction, as the malformed-key test shows.
            if (args.ClearLicenseKey)
            {
                form.keyTextBox.Clear();
            }
        }

        private void licenseListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected, Name is null: no event is raised and the detail box is
            // emptied below.
            var args = new SelectLicenseKeyEventArgs { Name = form.licenseListBox.SelectedItem as string };

            if (args.Name != null)
            {
                LicenseKeySelected?.Invoke(this, args);
            }

            // Shows whatever Detail the handler set; if no handler set it, the box is left empty.
            form.detailTextBox.Text = args.Detail;
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // Without a selection, nothing happens. The entry leaves the list only when a handler
            // calls RemoveLicenseKey.
            var name = form.licenseListBox.SelectedItem as string;

            if (name != null)
            {
                LicenseKeyRemoved?.Invoke(this, new RemoveLicenseKeyEventArgs { Name = name });
            }
        }
        #endregion
    }
}
