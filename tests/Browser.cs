using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace KitchenMonitor.Tests
{
    /// <summary>A browser without script: pages, postbacks with the page's hidden fields, and page methods.</summary>
    class Browser
    {
        static readonly string Site = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("WEB_PORT") ?? "8080") + "/";
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };
        public string Html;
        public string Url;

        public static Browser LoggedIn(int monitor, string page = "comande.aspx")
        {
            return new Browser().Get("index.aspx?ID=" + monitor).Get(page);
        }

        public Browser Get(string page)
        {
            return Show(http.GetAsync(Site + page).Result);
        }

        /// <summary>Posts the form back as a click on control: a LinkButton's event target, or a button's name.</summary>
        public Browser Click(string control, params string[] fields)
        {
            var form = Regex.Matches(Html, "<input type=\"hidden\"[^>]*>").Cast<Match>().ToDictionary(
                m => Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value,
                m => WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value));
            if (fields.Length == 0) form["__EVENTTARGET"] = control;
            for (var i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            var action = WebUtility.HtmlDecode(Regex.Match(Html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
            return Show(http.PostAsync(Site + action.TrimStart('/'), new FormUrlEncodedContent(form)).Result);
        }

        Browser Show(HttpResponseMessage response)
        {
            Html = response.Content.ReadAsStringAsync().Result;
            Url = response.RequestMessage.RequestUri.PathAndQuery;
            if (!response.IsSuccessStatusCode) throw new Exception(Url + " answered " + response.StatusCode + "\n" + Html);
            return this;
        }

        /// <summary>A page method of comande.aspx, as ScriptManager's PageMethods calls it (with caller's cookie, if any); returns its string.</summary>
        public static string PageMethod(string method, string name, Browser caller = null)
        {
            var body = new StringContent(new JObject { ["name"] = name }.ToString(), Encoding.UTF8, "application/json");
            var response = (caller == null ? new HttpClient() : caller.http).PostAsync(Site + "comande.aspx/" + method, body).Result;
            var answer = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode) throw new Exception(method + " answered " + response.StatusCode + "\n" + answer);
            return (string)JObject.Parse(answer)["d"];
        }

        /// <summary>The text inside the element with this id (no nesting of the same tag).</summary>
        public string Element(string id)
        {
            var m = Regex.Match(Html, "<(\\w+)[^>]* id=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
            return m.Success ? m.Groups[2].Value : null;
        }
    }
}
