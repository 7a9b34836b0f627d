/*
 * Tests the modal licence manager without a user. A WinForms timer reads and closes every message
 * box and runs scripted steps on the open dialog. One test submits a malformed key and expects a
 * single warning, the text still in the box and an empty list. The other opens the manager without
 * data folders and expects only the launch error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaltaTor.MicomTool.License.Gui;
using CaltaTor.MicomTool.License.Messaging;
using Xunit;

namespace CaltaTor.MicomTool.License.Tests
{
    public class LicenseManagerTests
    {
        [Fact]
        public void MalformedKeyIsRefusedAndTheDialogCloses()
        {
            using (new MachineFolders())
            {
                LicenseLibrary.InitializeLicenseManager();
                string keyText = null;
                // Starts at -1, so a second step that never ran fails the count assertion.
                int listCount = -1;

                List<string> messages = drive(LicenseLibrary.OpenLicenseManager,
                    manager =>
                    {
                        manager.keyTextBox.Text = "NOT-A-KEY";
                        // Posted with BeginInvoke so this step returns, and step advances, before
                        // the warning box opens. Clicking directly would open the box inside this
                        // tick, where later ticks would run this same step again.
                        manager.BeginInvoke(new Action(manager.addButton.PerformClick));
                        return true;
                    },
                    manager =>
                    {
                        keyText = manager.keyTextBox.Text;
                        listCount = manager.licenseListBox.Items.Count;
                        // Closing the dialog lets OpenLicenseManager return, which ends drive.
                        manager.closeButton.PerformClick();
                        return true;
                    });

                // Exactly one message, the invalid-key warning.
                Assert.Equal(new[] { LibraryMessageNumbers.AddLicenseInvalidKey }, messages);
                Assert.Equal("NOT-A-KEY", keyText);
                Assert.Equal(0, listCount);
            }
        }

        [Fact]
        public void WithoutDataFoldersTheManagerShowsTheErrorAndReturns()
        {
            using (new MachineFolders())
            {
                // No steps: the error box is read and closed, and the call then returns on its
                // own.
                List<string> messages = drive(LicenseLibrary.OpenLicenseManager);

                Assert.Equal(new[] { LibraryMessageNumbers.LaunchDataDirectoryNotFound }, messages);
            }
        }

        // Runs the call while a timer works its dialogs: each message box is read and closed; each step runs
        // on the open manager once the message boxes before it are read. After 20 seconds every form is closed.
        private static List<string> drive(Action call, params Func<LicenseManagerForm, bool>[] steps)
        {
            var messages = new List<string>();
            int step = 0;
            // After this time, any tick with no box to close and no step to run closes every open
            // form, so a stuck test still ends.
            DateTime deadline = DateTime.Now.AddSeconds(20);

            // The WinForms timer ticks on this thread only while call pumps messages, that is,
            // inside ShowDialog or a message box.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
                    // A message box is found by the type name of its form and read through a
                    // private field. This works only where the message box is a managed Form of
                    // that name.
                    Form box = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    LicenseManagerForm manager = forms.OfType<LicenseManagerForm>().FirstOrDefault(f => f.Visible);

                    if (box != null)
                    {
                        messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Close();
                    }
                    else if (manager != null && step < steps.Length && messages.Count >= step && steps[step](manager))
                    {
                        step++;
                    }
                    else if (deadline < DateTime.Now)
                    {
                        // Closing the forms also ends any ShowDialog that call is waiting in.
                        forms.ForEach(f => f.Close());
                    }
                };
                timer.Start();
                // Blocks until the dialogs close; the timer is disposed after it returns.
                call();
            }
            return messages;
        }
    }
}
