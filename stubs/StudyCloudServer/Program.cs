// Stand-in for the study-cloud server, which can't be had here: a small working replacement that
// answers each call of Common.Service from its data file (data.json beside it) and serves the
// files under its oss/ folder. It binds 127.0.0.1 on the port given on its command line.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using Common;

namespace StudyCloudServer
{
    #region 数据文件（课程分类、教材、课件、名言、回复用 Common 的模型）
    public class Data
    {
        public string Sub_Id { get; set; }
        public string Sub_Tel { get; set; }
        public List<Account> Accounts { get; set; }
        public List<licate> Categories { get; set; }
        public List<Notice> Notices { get; set; }
        public List<mingyan> Quotes { get; set; }
        public List<Resource> Resources { get; set; }
        public List<Question> Questions { get; set; }
    }
    public class Account
    {
        public string Name { get; set; }
        public string Psw { get; set; }
        /// <summary>
        /// the password must be changed before logging in (log-in answers 1007)
        /// </summary>
        public bool PswExpired { get; set; }
        public string Phone { get; set; }
    }
    public class Notice
    {
        public string ID { get; set; }
        public string Msg_Title { get; set; }
        public string Msg_Content { get; set; }
        public string Created_at { get; set; }
        public List<string> ReadBy { get; set; }
    }
    /// <summary>
    /// a folder (Path null) or a file under oss/ (Path), in the folder Pid (0: the root)
    /// </summary>
    public class Resource
    {
        public int ID { get; set; }
        public int Pid { get; set; }
        public string Resou_Name { get; set; }
        public string File_Name { get; set; }
        public string File_Ext { get; set; }
        public string Path { get; set; }
        public string Updated_At { get; set; }
        public string Remark { get; set; }
    }
    public class Question
    {
        public string ID { get; set; }
        public string User { get; set; }
        public string Content { get; set; }
        public string Created_at { get; set; }
        /// <summary>
        /// "1": a reply the user has not read
        /// </summary>
        public string Is_Read { get; set; }
        public List<questionreply> Replies { get; set; }
    }
    #endregion

    public class Server
    {
        private readonly string folder;
        private readonly HttpListener listener = new HttpListener();
        private readonly JavaScriptSerializer js = new JavaScriptSerializer();
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly Random random = new Random();
        private readonly object sync = new object();
        private Data data;

        public string Url { get; private set; }

        public Server(string folder, int port)
        {
            this.folder = folder;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public static void Main(string[] args)
        {
            Server server = new Server(AppDomain.CurrentDomain.BaseDirectory, int.Parse(args[0]));
            server.Start();
            Console.WriteLine("StudyCloudServer listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            data = js.Deserialize<Data>(File.ReadAllText(Path.Combine(folder, "data.json"), Encoding.UTF8));
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(o => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerResponse resp = ctx.Response;
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.TrimStart('/'));
                if (path.StartsWith("oss/"))
                {
                    string file = Path.Combine(folder, path);
                    if (!File.Exists(file))
                    {
                        resp.StatusCode = 404;
                        return;
                    }
                    byte[] bytes = File.ReadAllBytes(file);
                    resp.ContentLength64 = bytes.Length;
                    resp.OutputStream.Write(bytes, 0, bytes.Length);
                    return;
                }
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                object reply;
                lock (sync)
                    reply = Answer(path, HttpUtility.ParseQueryString(body));
                byte[] json = Encoding.UTF8.GetBytes(js.Serialize(reply));
                resp.ContentType = "application/json; charset=utf-8";
                resp.ContentLength64 = json.Length;
                resp.OutputStream.Write(json, 0, json.Length);
            }
            finally
            {
                resp.Close();
            }
        }

        private static object Ok(string msg, object body)
        {
            return new Dictionary<string, object> { { "Status", "1" }, { "Msg", msg }, { "Error_Code", "" }, { "Data", body } };
        }

        private static object Fail(string code, string msg)
        {
            return new Dictionary<string, object> { { "Status", "0" }, { "Msg", msg }, { "Error_Code", code }, { "Data", null } };
        }

        private void Save()
        {
            File.WriteAllText(Path.Combine(folder, "data.json"), js.Serialize(data), Encoding.UTF8);
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private object Answer(string action, NameValueCollection f)
        {
            switch (action)
            {
                case "login":
                    return Login(f["name"], f["psw"]);
                case "project_phone":
                    if (f["sub_id"] != data.Sub_Id)
                        return Fail("1003", "项目不存在");
                    return Ok("", new { Sub_Tel = data.Sub_Tel });
            }
            string user;
            if (f["token"] == null || !tokens.TryGetValue(f["token"], out user))
                return Fail("1005", "登录已失效，请重新登录");
            Account account = data.Accounts.First(a => a.Name == user);
            switch (action)
            {
                case "phone":
                    account.Phone = f["type"] == "1" ? f["phone"] : string.Empty;
                    Save();
                    return Ok(f["type"] == "1" ? "已设置短信提醒" : "已取消短信提醒", null);
                case "resource_list":
                    string name = f["name"] ?? string.Empty;
                    return Ok("", data.Resources.Where(r => r.Pid.ToString() == f["pid"] && r.Resou_Name.Contains(name)).Select(r => new
                    {
                        r.ID, r.Resou_Name, r.File_Name, r.File_Ext, r.Updated_At, r.Remark,
                        Size = r.Path == null ? 0 : new FileInfo(Path.Combine(folder, "oss", r.Path)).Length,
                        DownUrl = r.Path == null ? null : Url + "oss/" + r.Path
                    }).ToList());
                case "mingyan":
                    return Ok("", new { Say_Arr = data.Quotes[random.Next(data.Quotes.Count)] });
                case "sys_message_list":
                    return Ok("", new { Data = data.Notices.Select(n => new { n.ID, n.Msg_Title, n.Msg_Content, n.Created_at, ReadStatus = n.ReadBy.Contains(user) ? "1" : "0" }).ToList() });
                case "change_status":
                    Notice notice = data.Notices.FirstOrDefault(n => n.ID == f["id"]);
                    if (notice == null)
                        return Fail("1004", "消息不存在");
                    if (!notice.ReadBy.Contains(user))
                        notice.ReadBy.Add(user);
                    Save();
                    return Ok("", null);
                case "lesson":
                    teachbookall book = data.Categories.SelectMany(c => c.Lib_Arr).SelectMany(g => g).FirstOrDefault(b => b.ID == f["lib_id"]);
                    if (book == null)
                        return Fail("1004", "教材不存在");
                    return Ok("", book.Les_Arr);
                case "question_list":
                    return Ok("", data.Questions.Where(q => q.User == user).Select(q => new { q.ID, q.Content, q.Created_at, q.Is_Read }).ToList());
                case "question_add":
                    if (string.IsNullOrEmpty(f["content"]))
                        return Fail("1006", "反馈内容不能为空");
                    string id = (data.Questions.Select(q => int.Parse(q.ID)).DefaultIfEmpty(0).Max() + 1).ToString();
                    data.Questions.Add(new Question { ID = id, User = user, Content = f["content"], Created_at = Now(), Is_Read = "0", Replies = new List<questionreply>() });
                    Save();
                    return Ok("反馈成功", null);
                case "question_detail":
                case "question_reply":
                    Question question = data.Questions.FirstOrDefault(q => q.ID == f["id"] && q.User == user);
                    if (question == null)
                        return Fail("1004", "反馈不存在");
                    if (action == "question_reply")
                    {
                        if (string.IsNullOrEmpty(f["content"]))
                            return Fail("1006", "回复内容不能为空");
                        question.Replies.Add(new questionreply { Name = user, Content = f["content"], Created_at = Now() });
                        Save();
                        return Ok("回复成功", null);
                    }
                    question.Is_Read = "0";
                    Save();
                    return Ok("", new { question.ID, Get_Has_Many = question.Replies });
                case "change_password":
                    if (account.Psw != f["oldpsw"])
                        return Fail("1002", "原密码错误");
                    if (string.IsNullOrEmpty(f["newpsw"]))
                        return Fail("1006", "新密码不能为空");
                    account.Psw = f["newpsw"];
                    Save();
                    return Ok("密码修改成功", null);
            }
            return Fail("404", "接口不存在");
        }

        private object Login(string name, string psw)
        {
            Account account = data.Accounts.FirstOrDefault(a => a.Name == name);
            if (account == null || account.Psw != psw)
                return Fail("1001", "账号或密码错误");
            if (account.PswExpired)
                return Fail("1007", "密码已过期，请联系客服修改密码");
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = name;
            return Ok("", new
            {
                Token = token,
                QrCodeUrl = Url + "oss/qrcode.png",
                SubInfo = new { Oss_Url = Url + "oss/", Sub_Info = data.Categories }
            });
        }
    }
}
