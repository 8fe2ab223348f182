/*
 * Shows standard Windows message boxes with fixed captions for errors and for information, and
 * maps a Yes/No question onto SenaBox's VDialogResult, so callers test VDialogResult rather than
 * DialogResult.
 */
using System.Windows.Forms;
using SenaBox.Windows.Forms;

namespace Dallerel.Helper.Dialogs
{
    public static class YasnaMsgBox
    {
        public const string ErrorTitle = "خطا";
        public const string InfoTitle = "پیام";

        public static void ShowError(string text)
        {
            MessageBox.Show(text, ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowInfo(string text)
        {
            MessageBox.Show(text, InfoTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Asks a Yes/No question.</summary>
        public static VDialogResult VDialConfirmation(string title, string text)
        {
            // Every answer other than Yes maps to VDialogResult.No.
            return MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
                ? VDialogResult.Yes
                : VDialogResult.No;
        }
    }
}
