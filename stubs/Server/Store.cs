// Stand-in for the app's web back end: the store of posted plans, render pictures and records (JSON files on disk).
using System;
using System.IO;
using System.Linq;
using LitJson;

namespace EditPloyServer
{
    public class Store
    {
        static readonly string[] Kinds = { "plans", "collections", "usage", "logouts", "renders" };
        public string Dir;
        readonly object gate = new object();

        public Store(string dir)
        {
            Dir = dir;
            Directory.CreateDirectory(Path.Combine(dir, "records"));
            Directory.CreateDirectory(Path.Combine(dir, "renders"));
        }

        string FileOf(string kind) { return Path.Combine(Dir, "records", kind + ".json"); }

        JsonData Load(string kind)
        {
            string f = FileOf(kind);
            JsonData list = File.Exists(f) ? JsonMapper.ToObject(File.ReadAllText(f)) : new JsonData();
            list.SetJsonType(JsonType.Array);
            return list;
        }

        void Save(string kind, JsonData list) { File.WriteAllText(FileOf(kind), list.ToJson()); }

        public void Add(string kind, JsonData rec)
        {
            lock (gate)
            {
                JsonData list = Load(kind);
                list.Add(rec);
                Save(kind, list);
            }
        }

        public JsonData List(string kind)
        {
            if (!Kinds.Contains(kind)) return Program.Json(404, "msg", "unknown record kind");
            JsonData res = Program.Json(200, "msg", "ok");
            lock (gate) res["data"] = kind == "renders" ? WithUrls(Load(kind)) : Load(kind);
            return res;
        }

        public JsonData Plan(string id)
        {
            JsonData plan;
            lock (gate) plan = Find(Load("plans"), id);
            if (plan == null) return Program.Json(404, "msg", "plan not found");
            JsonData res = Program.Json(200, "msg", "ok");
            res["data"] = plan;
            return res;
        }

        static JsonData Find(JsonData list, string id)
        {
            for (int i = 0; i < list.Count; i++)
                if (list[i]["id"].ToString() == id) return list[i];
            return null;
        }

        // service: a new plan with the next id; editService: overwrite the fields of the plan named by the form's id.
        public JsonData SavePlan(Form form, bool edit)
        {
            lock (gate)
            {
                JsonData plans = Load("plans");
                JsonData plan;
                if (edit)
                {
                    plan = Find(plans, form.Get("id") ?? "");
                    if (plan == null) return Program.Json(404, "show", "方案不存在");
                }
                else
                {
                    int next = 1;
                    for (int i = 0; i < plans.Count; i++)
                        next = Math.Max(next, int.Parse(plans[i]["id"].ToString()) + 1);
                    plan = new JsonData();
                    plan["id"] = next.ToString();
                    plans.Add(plan);
                }
                foreach (var field in form.Fields)
                    if (field.Key != "id") plan[field.Key] = field.Value;
                plan["time"] = DateTime.UtcNow.ToString("o");
                Save("plans", plans);
                JsonData res = Program.Json(200, "show", edit ? "修改成功" : "保存成功");
                res["id"] = plan["id"].ToString();
                return res;
            }
        }

        public JsonData SaveRender(Form form)
        {
            byte[] png;
            try { png = Convert.FromBase64String((form.Get("img") ?? "").Replace(' ', '+')); }
            catch (FormatException) { png = new byte[0]; }
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (png.Length < 8 || !png.Take(8).SequenceEqual(sig)) return Program.Json(400, "show", "img is not a PNG");
            lock (gate)
            {
                JsonData renders = Load("renders");
                string id = (renders.Count + 1).ToString();
                File.WriteAllBytes(Path.Combine(Dir, "renders", id + ".png"), png);
                JsonData rec = new JsonData();
                rec["id"] = id;
                rec["type"] = form.Get("type") ?? "1";
                rec["room"] = form.Get("room") ?? "";
                rec["planid"] = form.Get("planid") ?? "";
                rec["token"] = form.Get("token") ?? "";
                rec["time"] = DateTime.UtcNow.ToString("o");
                renders.Add(rec);
                Save("renders", renders);
                JsonData res = Program.Json(200, "show", "上传成功");
                res["data"] = WithUrl(rec);
                return res;
            }
        }

        // The picture address follows the port the server runs on now.
        static JsonData WithUrl(JsonData rec)
        {
            rec["url"] = Program.Base + "/renders/" + rec["id"] + ".png";
            return rec;
        }

        static JsonData WithUrls(JsonData list)
        {
            for (int i = 0; i < list.Count; i++) WithUrl(list[i]);
            return list;
        }
    }
}
