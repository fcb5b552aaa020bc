// Stand-in for the app's web back end: catalogue, plan saving, render album and usage records on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace EditPloyServer
{
    public static class Program
    {
        public static int Port = 5080;
        public static string DataDir;
        public static Store Store;

        public static string Base { get { return "http://127.0.0.1:" + Port; } }

        public static int Main(string[] args)
        {
            if (args.Length > 0) Port = int.Parse(args[0]);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string storeDir = args.Length > 1 ? args[1] : Path.Combine(home, "EditPloy", "server");
            DataDir = FindDataDir();
            Store = new Store(storeDir);

            var listener = new HttpListener();
            listener.Prefixes.Add(Base + "/");
            listener.Start();
            Console.WriteLine("Listening on " + Base + "/ (data " + DataDir + ", store " + storeDir + ")");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        // The data folder sits next to the exe or in an ancestor folder (the project folder when run from bin/).
        static string FindDataDir()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            for (; dir != null; dir = dir.Parent)
            {
                string d = Path.Combine(dir.FullName, "data");
                if (Directory.Exists(Path.Combine(d, "goods"))) return d;
            }
            throw new DirectoryNotFoundException("data/goods not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        static void Handle(HttpListenerContext ctx)
        {
            try
            {
                Route(ctx);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                try { Reply(ctx, Json(400, "show", ex.Message)); } catch { }
            }
        }

        static void Route(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
            var q = req.QueryString;
            Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery.Substring(0, Math.Min(200, req.Url.PathAndQuery.Length)));

            switch (path)
            {
                case "/api/goods_info":
                    Reply(ctx, GoodsInfo(q["id"] ?? q["goods_id"]));
                    return;
                case "/api/goods_by_cate":
                    Reply(ctx, GoodsByCate(q["cate"], q["curpage"]));
                    return;
                case "/api/logout":
                    Store.Add("logouts", Record("token", q["token"]));
                    Reply(ctx, Json(200, "show", "已退出"));
                    return;
                case "/api/addMyCollection":
                    Reply(ctx, Mark("collections", q["token"], q["id"], "收藏成功"));
                    return;
                case "/api/addshiyongjilu":
                    Reply(ctx, Mark("usage", q["token"], q["id"], "已记录"));
                    return;
                case "/api/service":
                    Reply(ctx, Store.SavePlan(Forms.Read(req), false));
                    return;
                case "/api/editService":
                    Reply(ctx, Store.SavePlan(Forms.Read(req), true));
                    return;
                case "/api/renderUpload":
                    Reply(ctx, Store.SaveRender(Forms.Read(req)));
                    return;
                case "/api/renderList":
                    Reply(ctx, Store.List("renders"));
                    return;
            }

            if (path.StartsWith("/files/"))
            {
                string file = SafeFile(Path.Combine(DataDir, "files"), path.Substring(7));
                if (file == null) { NotFound(ctx); return; }
                if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    ReplyBytes(ctx, Encoding.UTF8.GetBytes(WithBase(File.ReadAllText(file))), "application/json");
                else
                    ReplyBytes(ctx, File.ReadAllBytes(file), ContentType(file));
            }
            else if (path.StartsWith("/package/") && path.EndsWith(".zip"))
            {
                string file = SafeFile(Path.Combine(DataDir, "packages"), path.Substring(9));
                if (file == null) NotFound(ctx); else ReplyBytes(ctx, File.ReadAllBytes(file), "application/zip");
            }
            else if (path.StartsWith("/renders/"))
            {
                string file = SafeFile(Path.Combine(Store.Dir, "renders"), path.Substring(9));
                if (file == null) NotFound(ctx); else ReplyBytes(ctx, File.ReadAllBytes(file), "image/png");
            }
            else if (path.StartsWith("/oss/"))
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string file = SafeFile(Path.Combine(home, "EditPloy", "oss"), path.Substring(5));
                if (file == null) NotFound(ctx); else ReplyBytes(ctx, File.ReadAllBytes(file), ContentType(file));
            }
            else if (path.StartsWith("/records/"))
            {
                string[] parts = path.Substring(9).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                Reply(ctx, parts.Length == 2 && parts[0] == "plans" ? Store.Plan(parts[1]) : Store.List(parts.Length > 0 ? parts[0] : ""));
            }
            else
            {
                NotFound(ctx);
            }
        }

        // The record of an item by id, or by guid; null when none.
        public static JsonData FindGood(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            string dir = Path.Combine(DataDir, "goods");
            string file = SafeFile(dir, id + ".json");
            if (file != null) return JsonMapper.ToObject(WithBase(File.ReadAllText(file)));
            foreach (var good in AllGoods())
                if (good["guid"].ToString() == id) return good;
            return null;
        }

        static JsonData[] AllGoods()
        {
            return Directory.GetFiles(Path.Combine(DataDir, "goods"), "*.json")
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => JsonMapper.ToObject(WithBase(File.ReadAllText(f)))).ToArray();
        }

        static JsonData GoodsInfo(string id)
        {
            JsonData good = FindGood(id);
            if (good == null)
            {
                JsonData miss = Json(404, "msg", "goods not found");
                miss["data"] = null;
                return miss;
            }
            JsonData ok = Json(200, "msg", "ok");
            ok["data"] = good;
            return ok;
        }

        static JsonData GoodsByCate(string cate, string curpage)
        {
            const int pageSize = 20;
            int page;
            if (!int.TryParse(curpage, out page) || page < 1) page = 1;
            var items = AllGoods().Where(g => g["cate"].ToString() == cate).ToArray();
            JsonData res = Json(200, "msg", "ok");
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Array);
            foreach (var g in items.Skip((page - 1) * pageSize).Take(pageSize)) data.Add(g);
            res["data"] = data;
            res["cate"] = cate ?? "";
            res["curpage"] = page;
            res["pagesize"] = pageSize;
            res["total"] = items.Length;
            res["pages"] = (items.Length + pageSize - 1) / pageSize;
            return res;
        }

        // Collection and usage records: stored only for a catalogue item (by id or guid).
        static JsonData Mark(string kind, string token, string id, string show)
        {
            JsonData good = FindGood(id);
            if (good == null) return Json(404, "show", "商品不存在");
            JsonData rec = Record("token", token);
            rec["id"] = good["id"].ToString();
            rec["guid"] = good["guid"].ToString();
            Store.Add(kind, rec);
            return Json(200, "show", show);
        }

        public static JsonData Json(int code, string key, string text)
        {
            JsonData d = new JsonData();
            d["code"] = code;
            d[key] = text;
            return d;
        }

        public static JsonData Record(string key, string value)
        {
            JsonData d = new JsonData();
            d[key] = value ?? "";
            d["time"] = DateTime.UtcNow.ToString("o");
            return d;
        }

        static string WithBase(string text) { return text.Replace("{server}", Base); }

        // A file under root named by a relative path that stays inside root; null otherwise.
        public static string SafeFile(string root, string rel)
        {
            string full = Inside(root, rel);
            return full != null && File.Exists(full) ? full : null;
        }

        static string Inside(string root, string rel)
        {
            string r = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(r, rel.TrimStart('/')));
            return full.StartsWith(r, StringComparison.Ordinal) ? full : null;
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".json": return "application/json";
                case ".obj": case ".mtl": case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }

        static void Reply(HttpListenerContext ctx, JsonData json)
        {
            ReplyBytes(ctx, Encoding.UTF8.GetBytes(json.ToJson()), "application/json; charset=utf-8");
        }

        static void NotFound(HttpListenerContext ctx)
        {
            ctx.Response.StatusCode = 404;
            ReplyBytes(ctx, Encoding.UTF8.GetBytes("{\"code\":404,\"msg\":\"not found\"}"), "application/json");
        }

        static void ReplyBytes(HttpListenerContext ctx, byte[] body, string type)
        {
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.OutputStream.Close();
        }
    }
}
