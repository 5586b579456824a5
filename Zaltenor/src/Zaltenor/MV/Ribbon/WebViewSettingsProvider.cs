/*
 * Sets up WebView2 controls for showing mail, using one shared environment whose user data lives
 * under the per-user application data folder. Initialize subscribes to initialization completion,
 * creates the environment and waits for the core. When initialization succeeds, Set applies the
 * view rules. It turns off the default context menus and dev tools, and intercepts http image
 * requests so remote images can be replaced by an embedded picture. It cancels navigation away
 * from local, attachment and blank pages, handing web and mailto links to the shell. It also keeps
 * any new window from opening and injects a script that reports the mouse button on every press.
 * The static environment is read by the image handler, so Initialize must have run first.
 */
using Zaltenor.MV;

using Microsoft.Web.WebView2.Core;

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Zaltenor.MV.Ribbon
{
    public static class WebViewSettingsProvider
    {
        private static CoreWebView2Environment _coreWebView2Environment = null;

        public static string GetProjectsDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
                "Zaltenor, LLC", "PSTViewer Pro");
        }

        /// <summary>
        /// Resolves to the "EdgeData" folder inside the roaming application data path built by
        /// GetProjectsDirectoryPath.
        /// </summary>
        public static string EdgeDataDir => Path.Combine(GetProjectsDirectoryPath(), "EdgeData");

        /// <summary>
        /// Declared async void because it runs from an event handler. The script registration is
        /// awaited here, but no caller can observe its completion or failure.
        /// </summary>
        private static async void Set(Microsoft.Web.WebView2.WinForms.WebView2 webView2)
        {
            webView2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            webView2.CoreWebView2.Settings.AreDevToolsEnabled = false;

            // The pattern "http*" also matches https URLs. Only image requests are filtered, so
            // other resource types are never raised to the handler.
            webView2.CoreWebView2.AddWebResourceRequestedFilter("http*", CoreWebView2WebResourceContext.Image);
            webView2.CoreWebView2.WebResourceRequested += CoreWebView2_WebResourceRequested;
            
            webView2.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            webView2.CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
            webView2.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
            
            // event.which is 1 for left, 2 for middle and 3 for right. The posted object arrives
            // as WebMessageAsJson in the "mouseclick" branch of
            // WebViewActionsHandler.HandleMessage.
            await webView2.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync(@"document.addEventListener('mousedown', function(event) {
                    let jsonObject = {
                        Key: 'mouseclick',
                        Value: { Button: event.which } };
                window.chrome.webview.postMessage(jsonObject); });");
        }

        private static void CoreWebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            if (!e.Uri.StartsWith("file:///") && !e.Uri.StartsWith("attachment://") && !e.Uri.StartsWith("about:blank"))
            {
                e.Cancel = true;
                if (IsExternalLink(e.Uri))
                {
                    Zaltenor.Toys.ShellExecute.Open(e.Uri);
                }
            }
        }

        private static bool IsExternalLink(string uri)
        {
            // Counts only absolute URIs with the http, https or mailto scheme.
            return Uri.TryCreate(uri, UriKind.Absolute, out var parsed)
                && (parsed.Scheme == Uri.UriSchemeHttp
                    || parsed.Scheme == Uri.UriSchemeHttps
                    || parsed.Scheme == Uri.UriSchemeMailto);
        }

        private static void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {

        }

        private static void CoreWebView2_WebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            var rname = "Zaltenor.MV.Resources.dialog-disable.png";

            // When remote images are off, each intercepted http or https image is answered with
            // the embedded placeholder PNG. The "https" test is already covered by "http".
            if (!AppContext.Settings.DisplayRemoteImages)
            {
                if (e.Request.Uri.StartsWith("http") || e.Request.Uri.StartsWith("https"))
                {
                    var stream = new MemoryStream();

                    using (var s = typeof(WebViewSettingsProvider).Assembly.GetManifestResourceStream(rname))
                    {
                        s.CopyTo(stream);
                        s.Flush();
                        s.Close();
                    }

                    // The copy leaves the stream at its end, so Position is reset so the response
                    // is read from the first byte.
                    stream.Position = 0;

                    e.Response = _coreWebView2Environment.CreateWebResourceResponse(stream, 200, "OK", "Content-Type: image/png");
                }
            }
        }

        /// <summary>
        /// The completion handler is attached before the core is created so it sees the result.
        /// Exceptions inside the try are caught and only written to the console, so callers cannot
        /// tell that initialization failed.
        /// </summary>
        public static async Task Initialize(Microsoft.Web.WebView2.WinForms.WebView2 webView2)
        {
            webView2.CoreWebView2InitializationCompleted += WebViewDisplayMessage_CoreWebView2InitializationCompleted;

            try
            {
                // Passing null as the browser folder uses the installed WebView2 runtime. Each
                // call replaces the shared environment that the image handler uses.
                _coreWebView2Environment = await CoreWebView2Environment.CreateAsync(null, EdgeDataDir);

                await webView2.EnsureCoreWebView2Async(_coreWebView2Environment);

                if (webView2.CoreWebView2 == null)
                {
                    Console.WriteLine("CoreWebView2 is still null");
                }
            }
            catch
            {
                Console.WriteLine("Here!");
            }

        }

        private static void WebViewDisplayMessage_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (e.IsSuccess)
            {
                // Set takes the control from sender, so the handler only works on the WebView2
                // control it was attached to.
                Set(sender as Microsoft.Web.WebView2.WinForms.WebView2);
            }
            else
            {
                Console.WriteLine("Here!");
            }
        }

        private static void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Only mailto links that ask for a new window are sent to the system. No request opens
            // a window of its own, where a page would load outside the view's rules.
            var addressRegex = new Regex(@"^mailto:(?<address>.*)");
            var addressMatch = addressRegex.Match(e.Uri);

            e.Handled = true;
            // IsExternalLink also requires that the whole URI parses as an absolute mailto URI.
            if(addressMatch.Success && IsExternalLink(e.Uri))
            {
                Zaltenor.Toys.ShellExecute.Open(e.Uri);
            }
        }
    }
}
