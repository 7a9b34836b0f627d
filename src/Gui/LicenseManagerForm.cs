/*
 * Licence manager dialog built by InitializeComponent; GuiController attaches all of its behaviour
 * to the internal controls.
 */
using System.Windows.Forms;

namespace CaltaTor.MicomTool.License.Gui
{
    partial class LicenseManagerForm : Form
    {
        #region コンストラクタ
        internal LicenseManagerForm()
        {
            InitializeComponent();
        }
        #endregion
    }
}
