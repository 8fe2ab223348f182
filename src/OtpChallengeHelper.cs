using System.Windows.Forms;
using Dallerel.Helper.Forms;
using YasnaServiceProxy.Accounting.Authentication;

namespace Dallerel.Helper.Authorization.Otp
{
    public static class OtpChallengeHelper
    {
        /// <summary>
        /// Asks the cashier for the one-time password; true only when the authentication service
        /// accepts it. Cancel gives false.
        /// </summary>
        public static bool SuccessfullOtp(string title)
        {
            using (var form = new PaneForm(title))
            {
                var code = form.Add("رمز یکبار مصرف", new TextBox { UseSystemPasswordChar = true });
                return form.ShowDialog() == DialogResult.OK && AuthenticationProxy.VerifyOtp(code.Text);
            }
        }
    }
}
