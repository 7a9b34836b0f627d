/*
 * Carries the name of the selected list entry to LicenseKeyRemoved handlers. It is raised only
 * when an entry is selected.
 */
using System;

namespace CaltaTor.MicomTool.License.Gui
{
    class RemoveLicenseKeyEventArgs : EventArgs
    {
        #region 変数定義
        protected string name;
        #endregion

        #region コンストラクタ
        internal RemoveLicenseKeyEventArgs()
        {
        }
        #endregion

        #region プロパティ
        internal string Name
        {
            get { return name; }
            set { name = value; }
        }
        #endregion
    }
}
