/*
 * Thin wrappers over MessageBox.Show: one passes every option through, the other fixes Yes/No
 * buttons with the question icon, and both return the button pressed.
 */
using System.Windows.Forms;

namespace Brarovo.UI.Common.Helpers
{
	public static class GuiUtil
	{
		public delegate void Runnable();

		public static DialogResult ShowMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}

		public static DialogResult ShowYesNoMessageBox(IWin32Window owner, string text, string caption)
		{
			return MessageBox.Show(owner, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
	}
}
