/*
 * Stand-in for the WebView2 browser control (Microsoft.Web.WebView2.WinForms / .Core), the renderer,
 * which needs Windows and Edge's runtime. It draws nothing: Navigate loads the page's HTML (http(s)
 * through an HttpClient with a cookie container, file:// from disk) and then raises NavigationCompleted.
 * A URL that matches an added resource filter raises WebResourceRequested first, and a Response set
 * by the handler blocks the load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : System.Windows.Forms.Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public Task EnsureCoreWebView2Async()
        {
            CoreWebView2 = CoreWebView2 ?? new CoreWebView2();
            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebResourceContext { All }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
    }

    public class CoreWebView2WebResourceRequest
    {
        public string Uri { get; internal set; }
    }

    public class CoreWebView2WebResourceResponse
    {
        public int StatusCode { get; }
        public string ReasonPhrase { get; }

        public CoreWebView2WebResourceResponse(int statusCode, string reasonPhrase)
        {
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
        }
    }

    public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
    {
        public CoreWebView2WebResourceRequest Request { get; internal set; }
        public CoreWebView2WebResourceResponse Response { get; set; }
    }

    public class CoreWebView2CookieManager
    {
        internal readonly CookieContainer Container = new CookieContainer();

        /// <summary>
        /// Gives System.Net.Cookie objects from the HttpClient's container, where the real manager
        /// gives CoreWebView2Cookie objects.
        /// </summary>
        public Task<List<Cookie>> GetCookiesAsync(string uri)
        {
            return Task.FromResult(Container.GetCookies(new Uri(uri)).Cast<Cookie>().ToList());
        }
    }

    public class CoreWebView2
    {
        private readonly List<string> filters = new List<string>();
        private readonly HttpClient client;

        public CoreWebView2CookieManager CookieManager { get; } = new CoreWebView2CookieManager();
        public string Source { get; private set; } = "about:blank";
        internal HtmlDocument Document { get; private set; } = new HtmlDocument();

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;

        public CoreWebView2()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = CookieManager.Container });
        }

        /// <summary>
        /// Ignores the context, and only the page's own address is checked against the filters,
        /// since no sub-resources are fetched; the real control also filters images, scripts and
        /// other requests by context.
        /// </summary>
        public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext context)
        {
            filters.Add(uri);
        }

        public void Navigate(string uri)
        {
            // Starts the load without awaiting it, so NavigationCompleted comes wherever LoadAsync
            // resumes, not necessarily on the UI thread as with the real control.
            _ = LoadAsync(uri, null);
        }

        /// <summary>Sends body by POST when there is one; the page shown is what the address answered.</summary>
        internal async Task LoadAsync(string uri, HttpContent body)
        {
            var html = "";
            var success = false;
            var request = new CoreWebView2WebResourceRequestedEventArgs { Request = new CoreWebView2WebResourceRequest { Uri = uri } };
            if (filters.Any(f => Regex.IsMatch(uri, "^" + Regex.Escape(f).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase)))
            {
                WebResourceRequested?.Invoke(this, request);
            }
            if (request.Response == null)
            {
                try
                {
                    var address = new Uri(uri);
                    if (address.IsFile)
                    {
                        html = File.ReadAllText(address.LocalPath);
                        success = true;
                    }
                    else
                    {
                        var response = body == null ? await client.GetAsync(address) : await client.PostAsync(address, body);
                        html = await response.Content.ReadAsStringAsync();
                        success = response.IsSuccessStatusCode;
                    }
                }
                catch (Exception)
                {
                }
            }
            Source = uri;
            Document = new HtmlDocument();
            Document.LoadHtml(html);
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs { IsSuccess = success });
        }
    }
}
