// Stand-in for the app's web back end: reads posted forms (url-encoded).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace EditPloyServer
{
    public class Form
    {
        public Dictionary<string, string> Fields = new Dictionary<string, string>();

        public string Get(string name)
        {
            string v;
            return Fields.TryGetValue(name, out v) ? v : null;
        }
    }

    public static class Forms
    {
        public static Form Read(HttpListenerRequest req)
        {
            var form = new Form();
            byte[] body;
            using (var ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            ReadUrlEncoded(Encoding.UTF8.GetString(body), form);
            return form;
        }

        static void ReadUrlEncoded(string text, Form form)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                form.Fields[Unescape(name)] = Unescape(value);
            }
        }

        static string Unescape(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
