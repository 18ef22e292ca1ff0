/*
 * A ComboBox that differs from the standard one only by using the system Control color as its
 * background.
 */
namespace Norvetor.Common.UI {
    #region

    using System.Windows.Forms;

    #endregion

    internal class NorvetorComboBox : ComboBox {
        #region Constructors

        internal NorvetorComboBox() {
            this.BackColor = System.Drawing.SystemColors.Control;
        }
        #endregion
    }
}
