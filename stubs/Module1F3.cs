/*
 * Stand-in for the list service and its client: PostRSS answers from lists.json beside the program,
 * a JSON object holding one array of lists for each model, and answers hasError when it is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Module1F3
{
    public enum param_type { url }
    public enum CategoryMethod { OLX }
    public enum ModelMethod { RssMain, RssLater }

    public static class ParamsKey
    {
        public const string StatusIds = "StatusIds";
        public const string ErrorFile = "ErrorFile";
        public const string MissingFile = "MissingFile";
    }

    public class List
    {
        public string Name { get; set; }
        public List<string> ListChild { get; set; } = new List<string>();
    }

    public class RequestParam
    {
        public string ajax_id { get; set; }
        public string Data { get; set; }
        public param_type Type { get; set; }
    }

    public class Response<T>
    {
        public bool hasError { get; set; }
        public T Value { get; set; }
        public string Msg { get; set; }
    }

    public static class RequestMethodHelper
    {
        /// <summary>Names the model whose lists are asked for; the keys only narrow a real service's answer.</summary>
        public static string SortData(CategoryMethod category, ModelMethod model, List<string> keys) => model.ToString();
    }

    public static class Common
    {
        public static string ListsFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lists.json");

        public static async Task<Response<T>> PostRSS<T>(RequestParam param)
        {
            if (!File.Exists(ListsFile))
            {
                return new Response<T> { hasError = true, Msg = "List service: " + ListsFile + " not found" };
            }
            var lists = JObject.Parse(File.ReadAllText(ListsFile))[param.Data];
            return lists == null
                ? new Response<T> { hasError = true, Msg = "List service: no " + param.Data + " in " + ListsFile }
                : new Response<T> { Value = lists.ToObject<T>() };
        }
    }
}
