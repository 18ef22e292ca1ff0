/*
 * A plain Label whose constructor sets system control colours for its background and text.
 */
namespace Norvetor.Common.UI {
    #region

    using System.Windows.Forms;

    #endregion

    internal class NorvetorLabel : Label {
        #region Constructors

        internal NorvetorLabel() {
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
        }
        #endregion
    }
}
