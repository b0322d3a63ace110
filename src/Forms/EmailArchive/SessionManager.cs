using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive.Helpers;
using EmailArchive.Helpers.Auth;
using EmailArchive.Models.Auth;
using EmailArchive.Utils;

namespace EmailArchive.Forms.EmailArchive
{
    /// <summary>
    /// Checks the signed-in user's access before the form talks to the archive service, and signs
    /// the user out from the form's footer link.
    /// </summary>
    internal class SessionManager
    {
        private readonly EmailArchiveForm _form;

        public SessionManager(EmailArchiveForm form)
        {
            _form = form;
        }

        /// <summary>
        /// True only for a user the service accepts. A rejected session may sign in again once,
        /// followed by one more check.
        /// </summary>
        internal Task<bool> ValidateUserAccess()
        {
            return ValidateUserAccess(allowSignIn: true);
        }

        private async Task<bool> ValidateUserAccess(bool allowSignIn)
        {
            UserAccessValidationResult result = await ArchiveHelper.GetUserAccessStatus();
            switch (result.Status)
            {
                case UserAccessValidationStatus.Valid:
                    return true;
                case UserAccessValidationStatus.Invalid:
                    MessageBoxHelper.ShowInvalidUserMessage();
                    return false;
                case UserAccessValidationStatus.Unauthorised when allowSignIn:
                    return MessageBoxHelper.ShowReauthenticationPrompt() == DialogResult.Yes
                        && await AuthHelper.LoginAsync()
                        && await ValidateUserAccess(allowSignIn: false);
                default:
                    MessageBoxHelper.ShowConnectionErrorMessage();
                    return false;
            }
        }

        internal void HandleSignOut()
        {
            CredentialStore.DeleteTokens();
            _form.Close();
        }
    }
}
