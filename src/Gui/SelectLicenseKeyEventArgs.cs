/*
 * Carries the selected entry's name to LicenseKeySelected handlers and brings back the Detail text
 * they set. GuiController then shows that text in the detail box.
 */
using System;

namespace CaltaTor.MicomTool.License.Gui
{
    class SelectLicenseKeyEventArgs : EventArgs
    {
        #region 変数定義
        protected string name;
        protected string detail;
        #endregion

        #region コンストラクタ
        internal SelectLicenseKeyEventArgs()
        {
        }
        #endregion

        #region プロパティ
        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Remains null unless a handler sets it, which clears the detail box.
        /// </summary>
        internal string Detail
        {
            get { return detail; }
            set { detail = value; }
        }
        #endregion
    }
}
