using EmailArchive.Constants;
using EmailArchive.Properties;
using System.Windows.Forms;

namespace EmailArchive.Helpers
{
    /// <summary>
    /// Static wrappers around MessageBox so every dialog in the add-in uses the same titles,
    /// buttons and icons for the same situation.
    /// </summary>
    public static class MessageBoxHelper
    {
        /// <summary>
        /// Returns the result so the caller can tell the dialog was dismissed, though only OK is
        /// offered.
        /// </summary>
        public static DialogResult ShowMissingAuthenticationSettings()
        {
            return MessageBox.Show(
                "One or more Kinde authentication settings are missing.\n\nPlease check your configuration.",
                $"{Settings.Default.ApplicationName} - Missing Configuration",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }

        public static void ShowInvalidUserMessage()
        {
            MessageBox.Show(
                "Hmm, it looks like you're not set up in Quadatix yet.\n\nAsk your local IT team to check that your account has been created in Quadatix and try again.",
                "Authentication Failed",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        /// <summary>
        /// Yes/No dialog; callers compare the result with DialogResult.Yes to decide whether to
        /// start a new sign-in.
        /// </summary>
        public static DialogResult ShowReauthenticationPrompt()
        {
            return MessageBox.Show(
                ErrorMessages.LoginSessionNoLongerValid,
                "Session Expired",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information
            );
        }

        /// <summary>
        /// Yes/No dialog asked before the first sign-in; only Yes starts it.
        /// </summary>
        public static DialogResult ShowSignInPrompt()
        {
            return MessageBox.Show(
                ErrorMessages.SignInRequired,
                $"{Settings.Default.ApplicationName} - Sign in",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information
            );
        }

        /// <summary>
        /// objectType is inserted into the text as given, so it should be a readable item kind.
        /// </summary>
        public static void ShowInvalidSelectionMessage(string objectType)
        {
            MessageBox.Show(
                $"We're sorry, but you cannot archive {objectType} items.\n\nYou can only archive emails from your mailbox.",
                "Invalid Selection",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        public static void ShowConnectionErrorMessage()
        {
            MessageBox.Show(
                "We are unable to connect to the Quadatix servers right now. Please check your internet connection and try again.\n\nIf you continue to experience this issue, please lodge a support request for further assistance.",
                "Connection Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        public static void ShowCustomErrorMessage(string errorMessage, string dialogTitle)
        {
            MessageBox.Show(
                errorMessage,
                dialogTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        public static DialogResult ShowConfirmationMessage(string message, string dialogTitle)
        {
            return MessageBox.Show(
                message,
                dialogTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
            );
        }

        /// <summary>
        /// Same look as ShowCustomErrorMessage; kept separate so callers name the port-in-use case
        /// directly.
        /// </summary>
        public static void ShowHttpPortInUse(string message, string dialogTitle)
        {
            MessageBox.Show(
                message,
                dialogTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        /// <summary>
        /// Uses the Error icon, unlike the other caller-supplied messages, which show a Warning
        /// icon.
        /// </summary>
        public static void ShowUnexpectedErrorDuringSigninMessage(string message, string dialogTitle)
        {
            MessageBox.Show(
                message,
                dialogTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }
    }
}
