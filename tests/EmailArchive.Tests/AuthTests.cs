/*
 * Tests of sign-in and session handling: first sign-in from the archive button, refreshing an
 * expired token, recovering from a token the service rejects, sign-out, the ways sign-in can fail
 * and a user the service does not know. The tests look at what the user saw in Ui.Messages and the
 * last browser page. They also check the tokens held by CredentialStore and the requests in the
 * Services fixture log. State carries over between runs: tokens and the mailbox set up in one
 * Ui.Run are still there in the next one.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive.Constants;
using EmailArchive.Helpers;
using EmailArchive.Helpers.Auth;
using EmailArchive.Models.Auth;
using EmailArchive.Properties;
using EmailArchive.Utils;
using Xunit;

namespace EmailArchive.Tests
{
    public class AuthTests
    {
        /// <summary>The last page the stand-in browser was shown.</summary>
        private static string BrowserPage => File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("TMPDIR") ?? "/tmp", "xdg-open-last.html"));

        [Fact]
        public void The_first_click_asks_to_sign_in_and_opens_the_dialog_for_the_signed_in_user()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    Outlook.Mailbox("RE: 10234 drawings");
                    // No sign-in first, so the click has to prompt, sign in and only then open the
                    // dialog with the user's email and organisation in the sign-out link.
                    await Outlook.ClickArchive(async form =>
                    {
                        Assert.Equal("alice@example.com (Example Engineering Pty Ltd) - Sign out", form.SignedInUserLabelWithLinkControl.Text);
                        form.Close();
                        await Task.Yield();
                    });

                    Assert.Equal(ErrorMessages.SignInRequired, Ui.Messages.Single().Text);
                    // The page text is HTML-encoded, so the apostrophe in "You're" appears as
                    // &#39;.
                    Assert.Contains("You&#39;re signed in", BrowserPage);
                    StoredTokenBundle tokens = CredentialStore.GetStoredTokens();
                    Assert.Equal(("alice@example.com", "Alice Archer", "Example Engineering Pty Ltd"), (tokens.UserEmail, tokens.UserDisplayName, tokens.OrgName));
                    // The first sign-in must use the authorization code grant.
                    Assert.Contains(services.Log, line => line.Contains("grant_type=authorization_code"));
                });
        }

        [Fact]
        public void A_stored_session_is_resumed_and_its_expired_token_refreshed()
        {
            // The token lifetime option is set short so that the stored access token can expire
            // during the test.
            using (var services = new Services("--token-lifetime 2"))
                Ui.Run(async () =>
                {
                    Outlook.Mailbox();
                    await Outlook.SignIn();
                    string first = CredentialStore.GetStoredTokens().AccessToken;
                    // The wait has to outlast the token lifetime so the next access check finds
                    // the token expired.
                    await Task.Delay(3100);

                    Assert.True(AuthHelper.CanResumeSession);
                    Assert.Equal(UserAccessValidationStatus.Valid, (await ArchiveHelper.GetUserAccessStatus()).Status);
                    // A new access token obtained with the refresh token grant, with no message to
                    // the user, shows the session was resumed silently.
                    Assert.NotEqual(first, CredentialStore.GetStoredTokens().AccessToken);
                    Assert.Contains(services.Log, line => line.Contains("grant_type=refresh_token"));
                    Assert.Empty(Ui.Messages);
                });
        }

        [Fact]
        public void A_rejected_session_clears_the_tokens_and_signing_in_again_lets_the_archive_go_on()
        {
            // The first fixture only signs in and stores tokens; it is disposed before the second
            // one starts.
            using (new Services())
                Ui.Run(() =>
                {
                    Outlook.Mailbox("RE: 10234 drawings");
                    return Outlook.SignIn();
                });

            // A restarted service no longer knows the stored token.
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    // No new mailbox is built: the one set up in the first run is still selected,
                    // which is why project 10234 is found.
                    await Outlook.ClickArchive(async form =>
                    {
                        // The rejected token gives one "Session Expired" message, yet the dialog
                        // still opens after signing in again.
                        Assert.Equal("Session Expired", Ui.Messages.Single().Caption);
                        Assert.Equal(new[] { "10234" }, form.GetProjectsFromListView().Select(p => p.Number));
                        form.ArchiveButtonControl.PerformClick();
                        await Ui.WaitFor(() => !form.Visible);
                    });

                    Assert.Single(services.StoredFiles("10234"));
                    // After the new sign-in the unauthorised flag is cleared, so later calls are
                    // not treated as rejected.
                    Assert.False(AuthHelper.TokenInvalidatedAsUnauthorised);
                });
        }

        [Fact]
        public void Sign_out_ends_the_session_and_the_next_click_asks_to_sign_in()
        {
            using (new Services())
                Ui.Run(async () =>
                {
                    Outlook.Mailbox("RE: 10234 drawings");
                    await Outlook.SignIn();
                    await Outlook.ClickArchive(async form =>
                    {
                        var link = form.SignedInUserLabelWithLinkControl;
                        // Clicks the first link of the signed-in label, which signs out and closes
                        // the dialog.
                        Input.Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
                        await Ui.WaitFor(() => !form.Visible);
                    });

                    Assert.Null(CredentialStore.GetStoredTokens());
                    Assert.False(AuthHelper.CanResumeSession);
                    // After sign-out the next click must prompt again; answering No ends with just
                    // the sign-in message.
                    Ui.Answer = (caption, text) => DialogResult.No;
                    Outlook.Ribbon.OnArchiveEmail(Outlook.Button);
                    await Ui.WaitFor(() => Ui.Messages.Count == 1);
                    Assert.Equal(ErrorMessages.SignInRequired, Ui.Messages[0].Text);
                });
        }

        [Fact]
        public void Sign_in_ends_as_worded_when_declined_unconfigured_its_port_is_taken_or_the_service_refuses()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    Outlook.Mailbox();
                    Ui.Answer = (caption, text) => DialogResult.No;
                    // Declining the prompt returns false before any authorisation request reaches
                    // the service.
                    Assert.False(await AuthHelper.ShowSignInPromptAndLoginAsync());
                    Assert.DoesNotContain(services.Log, line => line.Contains("/oauth2/auth"));

                    // An empty client id fails before the browser step, with the "Missing
                    // Configuration" caption under the application name.
                    Settings.Default["KindeClientId"] = "";
                    Assert.False(await AuthHelper.LoginAsync());
                    Assert.Equal($"{Settings.Default.ApplicationName} - Missing Configuration", Ui.Messages.Last().Caption);

                    // A client id the service does not accept fails after the browser step: the
                    // user gets the generic error and the browser page says sign-in was not
                    // completed.
                    Settings.Default["KindeClientId"] = "another-client";
                    Assert.False(await AuthHelper.LoginAsync());
                    Assert.Equal(ErrorMessages.UnexpectedErrorDuringSigninMessage, Ui.Messages.Last().Text);
                    Assert.Contains("Sign-in was not completed", BrowserPage);
                    // Puts back the client id the service accepts, so the port case below fails
                    // only because of the port.
                    Settings.Default["KindeClientId"] = "email-archive-addin";

                    // Another program holds the redirect port.
                    var other = new TcpListener(IPAddress.Loopback, new Uri(Settings.Default.KindeRedirectUri).Port);
                    other.Start();
                    try
                    {
                        // With the redirect port held by another listener, sign-in fails with the
                        // port-in-use message.
                        Assert.False(await AuthHelper.LoginAsync());
                        Assert.Equal(ErrorMessages.HttpPortInUse, Ui.Messages.Last().Text);
                    }
                    finally
                    {
                        other.Stop();
                    }

                    // One declined prompt plus three failure messages gives 4, and no tokens are
                    // stored after any of them.
                    Assert.Equal(4, Ui.Messages.Count);
                    Assert.Null(CredentialStore.GetStoredTokens());
                });
        }

        [Fact]
        public void A_user_the_service_does_not_know_gets_the_not_set_up_message()
        {
            // The user option makes the service sign in an address it has no record of.
            using (new Services("--user zed@elsewhere.test"))
                Ui.Run(async () =>
                {
                    Outlook.Mailbox("RE: 10234 drawings");
                    await Outlook.SignIn();
                    await Outlook.ClickArchive(async form =>
                    {
                        // The dialog opens with no projects, and a single "Authentication Failed"
                        // message is shown.
                        Assert.Empty(form.GetProjectsFromListView());
                        form.Close();
                        await Task.Yield();
                    });

                    Assert.Equal("Authentication Failed", Ui.Messages.Single().Caption);
                });
        }
    }
}
