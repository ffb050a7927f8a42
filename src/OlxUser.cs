using System.Net.Http;
using System.Net.Http.Headers;
using static Obsalin.WebViewSingleton;
using z3.HandyTools;
using Serenity.Linq;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Serenity;

namespace Obsalin
{
    public class OlxUser
    {
        public OlxUserData data { get; set; }
    }
}
