using System.Net.Http;
using System.Net.Http.Headers;
using static Obsalin.WebViewSingleton;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;

namespace Obsalin
{
    public class OlxUserImages
    {
        public string external_id { get; set; }
        public int height { get; set; }
        public long id { get; set; }
        public string url { get; set; }
    }
}
