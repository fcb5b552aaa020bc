// Stand-in for the app's web back end: reads posted forms (url-encoded or multipart).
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
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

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
            string type = req.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
                ReadMultipart(body, type.Substring(b + 9).Trim('"'), form);
            else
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

        static void ReadMultipart(byte[] body, string boundary, Form form)
        {
            byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 2 <= body.Length && body[start] == '-' && body[start + 1] == '-') break;
                int next = IndexOf(body, delim, start);
                if (next < 0) break;
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0 || headEnd > next) break;
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                int dataStart = headEnd + 4;
                int dataLen = Math.Max(0, next - 2 - dataStart);   // the part ends with CRLF before the delimiter
                string name = Param(head, "name");
                if (name != null)
                {
                    byte[] data = new byte[dataLen];
                    Array.Copy(body, dataStart, data, 0, dataLen);
                    if (Param(head, "filename") != null) form.Files[name] = data;
                    else form.Fields[name] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }

        static string Param(string head, string key)
        {
            int i = head.IndexOf("; " + key + "=\"", StringComparison.OrdinalIgnoreCase);
            if (i < 0) return null;
            i += key.Length + 4;
            int end = head.IndexOf('"', i);
            return end < 0 ? null : head.Substring(i, end - i);
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }
}
