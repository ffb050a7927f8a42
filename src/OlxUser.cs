using System.Net.Http;
using System.Net.Http.Headers;
using static Obsalin.WebViewSingleton;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;

namespace Obsalin
{
    public class OlxUser
    {
        public OlxUserData data { get; set; }
    }
}
