/*
 * Shows a modal error box, owned by the given window, with only an OK button.
 */
using System.Windows.Forms;

namespace Meltatra.Windows.Forms
{
    public static class MessageBoxEx
    {
        public static DialogResult ShowError(IWin32Window owner, string text, string caption)
        {
            return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
