/*
 * Wraps the MessageBox calls used across the application so that each situation gets a fixed text,
 * title, button set and icon. Fixed messages come from ErrorMessages. The titles of the
 * missing-configuration and sign-in dialogs carry the application name from settings. The last
 * four methods take caller-supplied text. The Yes/No dialogs return their DialogResult so callers
 * can branch, while most OK-only notices return nothing.
 */
using EmailArchive.Constants;
using EmailArchive.Properties;
using System.Windows.Forms;

namespace EmailArchive.Helpers
{
    public static class MessageBoxHelper
    {
        /// <summary>
        /// Only OK is offered, so the returned DialogResult carries no real choice. It is returned
        /// anyway for callers that expect a value.
        /// </summary>
        public static DialogResult ShowMissingAuthenticationSettings()
        {
            return MessageBox.Show(
                ErrorMessages.MissingAuthenticationSettings,
                $"{Settings.Default.ApplicationName} - Missing Configuration",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }

        /// <summary>
        /// Warning icon; the caller gets no result to branch on.
        /// </summary>
        public static void ShowInvalidUserMessage()
        {
            MessageBox.Show(
                ErrorMessages.InvalidUserErrorMessage,
                "Authentication Failed",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        /// <summary>
        /// Yes/No: callers decide from the result whether to start a new sign-in.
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
            // Shares the application-name title prefix with the missing-configuration dialog.
            return MessageBox.Show(
                ErrorMessages.SignInRequired,
                $"{Settings.Default.ApplicationName} - Sign in",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information
            );
        }

        /// <summary>
        /// objectType fills the format placeholder in ErrorMessages.InvalidSelectionErrorMessage.
        /// If that text used an index above {0}, string.Format would throw FormatException.
        /// </summary>
        public static void ShowInvalidSelectionMessage(string objectType)
        {
            MessageBox.Show(
                string.Format(ErrorMessages.InvalidSelectionErrorMessage, objectType),
                "Invalid Selection",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        public static void ShowConnectionErrorMessage()
        {
            // Fixed text and title, with a warning icon and no result.
            MessageBox.Show(
                ErrorMessages.ApiConnectionErrorMessage,
                "Connection Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        /// <summary>
        /// Title and text come straight from the caller, with no application-name prefix.
        /// </summary>
        public static void ShowCustomErrorMessage(string errorMessage, string dialogTitle)
        {
            MessageBox.Show(
                errorMessage,
                dialogTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        /// <summary>
        /// Question icon with Yes and No; callers should compare the result to DialogResult.Yes.
        /// </summary>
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
        /// Looks the same as ShowCustomErrorMessage; the separate name lets call sites state the
        /// case.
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
        /// Uses the Error icon, unlike the warning-style variants above.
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
