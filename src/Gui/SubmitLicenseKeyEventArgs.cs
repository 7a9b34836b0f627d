/*
 * Carries a submitted license key from the GUI to its handler and lets the handler set
 * ClearLicenseKey for the sender to act on, as LicenseLibrary does once a key is accepted.
 */
using System;

namespace CaltaTor.MicomTool.License.Gui
{
    class SubmitLicenseKeyEventArgs : EventArgs
    {
        #region 変数定義
        protected string licenseKey;
        protected bool clearLicenseKey;
        #endregion

        #region コンストラクタ
        internal SubmitLicenseKeyEventArgs()
        {
        }
        #endregion

        #region プロパティ
        internal string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        internal bool ClearLicenseKey
        {
            get { return clearLicenseKey; }
            set { clearLicenseKey = value; }
        }
        #endregion
    }
}
