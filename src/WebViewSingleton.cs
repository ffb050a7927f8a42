/*
 * The form's browser: it holds the WebView2 control, makes the DevTools context (Driver) over it,
 * blocks the filtered addresses and opens a page and waits for it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public class WebViewSingleton : UserControl
    {
        public readonly Microsoft.Web.WebView2.WinForms.WebView2 WebView = new Microsoft.Web.WebView2.WinForms.WebView2 { Dock = DockStyle.Fill };

        public DevToolsContext Driver { get; private set; }

        public WebViewSingleton()
        {
            Controls.Add(WebView);
        }

        public async Task InitBrowser()
        {
            await WebView.EnsureCoreWebView2Async();
            await InitDriver("");
        }

        /// <summary>Makes a new context over the browser, then opens url when there is one.</summary>
        public async Task InitDriver(string url)
        {
            Driver = new DevToolsContext(WebView.CoreWebView2);
            if (!string.IsNullOrEmpty(url))
            {
                await NavigateAndWaitAsync(url, 30000);
            }
        }

        /// <summary>Every address that matches one of urls (* for any text) is answered 403 instead of loaded.</summary>
        public void InitFilterUrl(string[] urls, CoreWebView2WebResourceContext context)
        {
            foreach (var url in urls)
            {
                WebView.CoreWebView2.AddWebResourceRequestedFilter(url, context);
            }
            WebView.CoreWebView2.WebResourceRequested += (s, e) => e.Response = new CoreWebView2WebResourceResponse(403, "Blocked");
        }

        /// <summary>False when the page failed or did not load within timeoutMs.</summary>
        public async Task<bool> NavigateAndWaitAsync(string url, int timeoutMs)
        {
            var loaded = new TaskCompletionSource<bool>();
            EventHandler<CoreWebView2NavigationCompletedEventArgs> completed = (s, e) => loaded.TrySetResult(e.IsSuccess);
            WebView.CoreWebView2.NavigationCompleted += completed;
            WebView.CoreWebView2.Navigate(url);
            var inTime = await Task.WhenAny(loaded.Task, Task.Delay(timeoutMs)) == loaded.Task;
            WebView.CoreWebView2.NavigationCompleted -= completed;
            return inTime && loaded.Task.Result;
        }
    }
}
