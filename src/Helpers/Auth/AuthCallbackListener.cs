/*
 * Hosts a local HTTP listener that receives the sign-in redirect. The constructor checks the
 * prefix and starts listening at once, so a listener that cannot bind fails during construction
 * with ListenerUnavailableException. WaitForCallbackAsync then returns the first incoming request
 * context, or null if the token is cancelled first. Dispose stops and closes the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace EmailArchive.Helpers.Auth
{
    internal class AuthCallbackListener : IDisposable
    {
        private readonly HttpListener _listener;
        private bool _isStarted;

        public AuthCallbackListener(string fixedRedirectUri)
        {
            // Checked here so the error names the parameter, because HttpListener prefixes must
            // end in a slash.
            if (!fixedRedirectUri.EndsWith("/")) throw new ArgumentException("Redirect URI must end with a slash", nameof(fixedRedirectUri));

            _listener = new HttpListener();
            _listener.Prefixes.Add(fixedRedirectUri);

            try
            {
                _listener.Start();
                // Set only after Start succeeds; both WaitForCallbackAsync and Dispose depend on
                // this flag.
                _isStarted = true;
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is SocketException)
            {
                throw new ListenerUnavailableException("Unable to start login process. Please close any other login windows or ensure no other apps are using port 54267.", ex);
            }
        }

        public async Task<HttpListenerContext> WaitForCallbackAsync(CancellationToken token)
        {
            if (!_isStarted) throw new InvalidOperationException("Listener not started.");

            // Requests exactly one context, so a second callback needs another call.
            var contextTask = _listener.GetContextAsync();

            // await the first to complete: either a request or a cancellation.
            var completed = await Task.WhenAny(contextTask, Task.Delay(-1, token));
            
            if (completed == contextTask)
            {
                // The task has already completed, so Result does not block; if the request
                // faulted, this rethrows wrapped in an AggregateException.
                return contextTask.Result; // Returns the HttpListenerContext
            }

            // Cancellation gives null rather than OperationCanceledException, so callers must
            // check for null.
            return null; // The token was cancelled
        }

        public void Dispose()
        {
            if (_isStarted)
            {
                // Stop and Close each have their own try, so a failing Stop does not skip Close;
                // resetting the flag turns a second Dispose into a no-op.
                try { _listener.Stop(); } catch { }
                try { _listener.Close(); } catch { }
                _isStarted = false;
            }
        }
    }
}
