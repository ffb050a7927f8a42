/*
 * Stand-in for the DevTools DOM library over WebView2: a context over the page that the browser
 * stand-in loaded, handing the queries to HtmlAgilityPack. XPath and tag-name queries, attributes and
 * inner text; a click on a link follows it and on a submit button sends its form; typing sets the
 * value; scrolling does nothing, since nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Core;

namespace WebView2.DevTools.Dom
{
    public class DevToolsContext
    {
        private readonly CoreWebView2 core;

        public DevToolsContext(CoreWebView2 core)
        {
            this.core = core;
        }

        public Task<DomElement[]> XPathAsync(string xpath) => Task.FromResult(DomElement.Find(core, core.Document.DocumentNode, xpath));

        /// <summary>
        /// Reads its argument as a tag name under a descendant XPath step, where the real library
        /// takes any CSS selector; selectors with ids, classes or combinators do not work here.
        /// </summary>
        public Task<DomElement> QuerySelectorAsync(string tagName) => Task.FromResult(DomElement.Find(core, core.Document.DocumentNode, ".//" + tagName).FirstOrDefault());
    }

    public class DomElement
    {
        private readonly CoreWebView2 core;
        private readonly HtmlNode node;

        private DomElement(CoreWebView2 core, HtmlNode node)
        {
            this.core = core;
            this.node = node;
        }

        internal static DomElement[] Find(CoreWebView2 core, HtmlNode node, string xpath)
        {
            return node.SelectNodes(xpath)?.Select(n => new DomElement(core, n)).ToArray() ?? new DomElement[0];
        }

        public Task<T> GetAttributeAsync<T>(string name) => Task.FromResult((T)(object)node.GetAttributeValue(name, null));

        public Task<string> GetInnerTextAsync() => Task.FromResult(HtmlEntity.DeEntitize(node.InnerText));

        public Task<DomElement> QuerySelectorAsync(string tagName) => Task.FromResult(Find(core, node, ".//" + tagName).FirstOrDefault());

        public Task<DomElement[]> QuerySelectorAllAsync(string tagName) => Task.FromResult(Find(core, node, ".//" + tagName));

        public Task ScrollIntoViewIfNeededAsync(object options) => Task.CompletedTask;

        public Task TypeAsync(string text)
        {
            node.SetAttributeValue("value", text);
            return Task.CompletedTask;
        }

        public async Task ClickAsync()
        {
            var href = node.GetAttributeValue("href", "");
            var form = node.Ancestors("form").FirstOrDefault();
            if (node.Name == "a" && href != "")
            {
                await core.LoadAsync(new Uri(new Uri(core.Source), href).ToString(), null);
            }
            else if (form != null && node.GetAttributeValue("type", node.Name == "button" ? "submit" : "") == "submit")
            {
                var action = new Uri(new Uri(core.Source), form.GetAttributeValue("action", core.Source)).ToString();
                // Sends every named input, unchecked boxes included; a browser would skip
                // unchecked boxes, add select and textarea fields, and run the page's scripts.
                var fields = new FormUrlEncodedContent(form.Descendants("input").Where(i => i.GetAttributeValue("name", "") != "")
                    .Select(i => new KeyValuePair<string, string>(i.GetAttributeValue("name", ""), i.GetAttributeValue("value", ""))));
                if (form.GetAttributeValue("method", "get").Equals("post", StringComparison.OrdinalIgnoreCase))
                {
                    await core.LoadAsync(action, fields);
                }
                else
                {
                    await core.LoadAsync(action.Split('?')[0] + "?" + await fields.ReadAsStringAsync(), null);
                }
            }
        }
    }
}
