/*
 * Holds the message texts shown to users for missing settings, an unknown user, a wrong selection,
 * failed server calls and sign-in problems. Most are compile-time constants, but SignInRequired
 * and LoginSessionNoLongerValid are static readonly because they interpolate the application name
 * from settings. InvalidSelectionErrorMessage contains a {0} placeholder, so it has to go through
 * string.Format before display or the braces will show.
 */
namespace EmailArchive.Constants
{
    public static class ErrorMessages
    {
        // Settings
        public const string MissingAuthenticationSettings = "One or more Kinde authentication settings are missing.\n\nPlease check your configuration.";

        // Groups & Bulk assignment
        public const string InvalidUserErrorMessage = "Hmm, it looks like you're not set up in Quadatix yet.\n\nAsk your local IT team to check that your account has been created in Quadatix and try again.";

        // Email assignment (Is sent)
        public const string InvalidSelectionErrorMessage = "We're sorry, but you cannot archive {0} items.\n\nYou can only archive emails from your mailbox.";
        public const string ApiConnectionErrorMessage = "We are unable to connect to the Quadatix servers right now. Please check your internet connection and try again.\n\nIf you continue to experience this issue, please lodge a support request for further assistance.";
        /// <summary>
        /// Unlike ApiConnectionErrorMessage, this text tells the user the email was not archived,
        /// so it fits a request that reached the server and failed.
        /// </summary>
        public const string ApiFailureMessage = "Sorry, but we were unable to complete your archive email request. Your email has not been archived. Please check your internet connection and try again.\n\nIf you continue to experience this issue, please lodge a support request for further assistance.";

        // Authorization
        public static readonly string SignInRequired = $"You need to sign in to {Properties.Settings.Default.ApplicationName} before archiving emails.\n\nWould you like to sign in now?";
        /// <summary>
        /// Static readonly values are built once, when the class is first used, so a later change
        /// to ApplicationName does not show in either prompt.
        /// </summary>
        public static readonly string LoginSessionNoLongerValid = $"Your {Properties.Settings.Default.ApplicationName} login session is no longer valid.\n\nWould you like to sign in again now?";
        /// <summary>
        /// The text blames a sign-in window already open or an interrupted attempt, which is what
        /// the user can act on.
        /// </summary>
        public const string HttpPortInUse = "Sign-in couldn’t start properly. This can happen if another login window is already open or if something interrupted the previous attempt.\n\nPlease close any other sign-in windows and try again.";
        public const string UnexpectedErrorDuringSigninMessage = "Something went wrong during sign-in. Try closing and reopening Outlook before attempting to login again.\n\nIf the problem continues, please contact your administrator.";
    }
}
