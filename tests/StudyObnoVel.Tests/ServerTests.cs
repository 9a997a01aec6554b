/*
 * Runs the client's server calls end to end over loopback against a local Server, giving each test
 * a fresh temp directory seeded from the test binaries' data.json and oss tree. The constructor
 * copies the data, picks a port, starts the server, then points the static Service.ServerUrl and
 * ComMethod.basePath at it, so these statics must be set before any call. Dispose stops the server
 * and deletes the directory. The helpers unwrap replies: the outer baseinfo carries Status, and
 * its Msg holds JSON that is deserialized into the typed reply. Tests that change state check it
 * through later calls or through the saved data.json text.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web.Script.Serialization;
using Common;
using StudyCloudServer;
using Xunit;

namespace StudyObnoVel.Tests
{
    /// <summary>
    /// Every server call through Common.Service, read as the windows read the replies, against
    /// the stand-in server hosted on a free port with its own copy of the data.
    /// </summary>
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique, and xUnit builds a new instance for each test, so each
        /// test edits its own copy of the data.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sov-srv-" + Guid.NewGuid().ToString("N"));
        private readonly Server server;
        private readonly JavaScriptSerializer js = new JavaScriptSerializer();

        public ServerTests()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(bin, "data.json"), Path.Combine(dir, "data.json"));
            // Keeps each file's path relative to bin, with leading separators trimmed:
            // bin/oss/cover/11.png is copied to dir/oss/cover/11.png.
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "oss"), "*", SearchOption.AllDirectories))
            {
                string dest = Path.Combine(dir, file.Substring(bin.Length).TrimStart('/', '\\'));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(file, dest);
            }
            // Binding port 0 lets the OS choose a free port; the probe is stopped so Server can
            // bind that port itself.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new Server(dir, port);
            server.Start();
            // Both members are static, so these assignments send every client call and local file
            // path in the test to this server and folder.
            Service.ServerUrl = server.Url;
            ComMethod.basePath = dir + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            // The server is stopped before the delete because it was given dir as its data root.
            server.Stop();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// As Login.LoginIn reads a successful log-in.
        /// </summary>
        private LoginInfo Login(string name, string psw)
        {
            // Status is checked at two levels, on the outer reply and on the baseinfo parsed from
            // its Msg, before that same Msg is parsed as LoginInfo.
            baseinfo lrin = Service.Post_LoginIn(name, psw, "1");
            Assert.Equal("1", lrin.Status);
            Assert.Equal("1", js.Deserialize<baseinfo>(lrin.Msg).Status);
            return js.Deserialize<LoginInfo>(lrin.Msg);
        }

        /// <summary>
        /// Each call logs in again, and the first test shows that every log-in issues a new token.
        /// </summary>
        private string Token()
        {
            return Login("teacher", "123456").Data.Token;
        }

        /// <summary>
        /// Success is "1"; the refusals in these tests come back as "0" with a Msg or Error_Code.
        /// </summary>
        private static void AssertOk(baseinfo reply)
        {
            Assert.NotNull(reply);
            Assert.Equal("1", reply.Status);
        }

        /// <summary>
        /// The raw saved text is searched with Contains rather than parsed.
        /// </summary>
        private string Saved()
        {
            return File.ReadAllText(Path.Combine(dir, "data.json"));
        }

        [Fact]
        public void LogInGivesANewTokenTheBooksAndCachesTheirCovers()
        {
            LoginInfo info = Login("teacher", "123456");
            // Token() performs a second log-in, so the inequality shows that tokens are not
            // reused.
            Assert.NotEqual(info.Data.Token, Token());
            Assert.Equal(server.Url + "oss/qrcode.png", info.Data.QrCodeUrl);
            Assert.True(PubMethod.HttpFileExist(info.Data.QrCodeUrl));
            subinfo sub = info.Data.SubInfo;
            Assert.Equal(server.Url + "oss/", sub.Oss_Url);
            Assert.Equal(new[] { "1", "2" }, sub.Sub_Info.Select(c => c.ID));
            Assert.Equal(2, sub.Sub_Info[0].Lib_Arr.Count);
            teachbookall book = sub.Sub_Info[0].Lib_Arr[0][0];
            Assert.Equal("第二课.zip", book.Les_Arr[1].File_Name);

            // Downloads the covers of the first library row into basePath; the byte comparison
            // ties book's cached image to oss/cover/11.png, and bookimg/12.png shows a second
            // cover in that row was cached too.
            ComMethod.saveImgToLocal(sub.Oss_Url, sub.Sub_Info[0].Lib_Arr[0]);
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "oss", "cover", "11.png")), File.ReadAllBytes(ComMethod.getBookImgPath(book)));
            Assert.True(File.Exists(Path.Combine(dir, "bookimg", "12.png")));
        }

        [Fact]
        public void LogInRefusesAWrongPasswordAndSendsAnExpiredOneToThePhoneNumber()
        {
            // A wrong password returns Status "0" with a plain message in Msg, not JSON.
            baseinfo wrong = Service.Post_LoginIn("teacher", "bad", "1");
            Assert.Equal("0", wrong.Status);
            Assert.Equal("账号或密码错误", wrong.Msg);

            // An expired account is identified by Error_Code 1007, and the test then fetches the
            // contact number; the unknown argument "9" is refused.
            baseinfo expired = Service.Post_LoginIn("王老师", "654321", "1");
            Assert.Equal("0", expired.Status);
            Assert.Equal("1007", expired.Error_Code);
            baseinfo phone = Service.get_ProjectPhone("1");
            AssertOk(phone);
            Assert.Equal("400-800-1234", js.Deserialize<projectPhone>(phone.Msg).Data.Sub_Tel);
            Assert.Equal("0", Service.get_ProjectPhone("9").Status);
        }

        [Fact]
        public void AnUnknownTokenIsRefusedWith1005AndNoServerGivesNull()
        {
            // Both an unknown token and an empty one get 1005.
            baseinfo reply = Service.Post_SysMessageList("no-such-token");
            Assert.Equal("0", reply.Status);
            Assert.Equal("1005", reply.Error_Code);
            Assert.Equal("1005", Service.Post_MingYan(string.Empty).Error_Code);

            string token = Token();
            // Once the server is stopped, the Service call returns null instead of throwing.
            server.Stop();
            Assert.Null(Service.Post_MingYan(token));
        }

        [Fact]
        public void NoticesKeepTheirReadStatePerUser()
        {
            string token = Token();
            baseinfo reply = Service.Post_SysMessageList(token);
            AssertOk(reply);
            var notices = js.Deserialize<sysMessageinfo>(reply.Msg).Data.Data;
            Assert.Equal(new[] { "1", "0", "0" }, notices.Select(n => n.ReadStatus));

            // The third notice is marked read; the list is then fetched with a token from a new
            // log-in, so the read state is stored per user, not per session.
            AssertOk(Service.Post_ChangeStatus(token, notices[2].ID));
            notices = js.Deserialize<sysMessageinfo>(Service.Post_SysMessageList(Token()).Msg).Data.Data;
            Assert.Equal(new[] { "1", "0", "1" }, notices.Select(n => n.ReadStatus));
            Assert.Equal("0", Service.Post_ChangeStatus(token, "99").Status);
        }

        [Fact]
        public void SmsReminderIsSetThenCancelled()
        {
            string token = Token();
            // "1" sets the reminder number and "2" cancels it, and Saved() shows the number
            // written to data.json and then removed.
            baseinfo set = Service.Post_Phone("1", token, "13800001111");
            AssertOk(set);
            Assert.Equal("1", js.Deserialize<statusChangeinfo>(set.Msg).Status);
            Assert.Contains("13800001111", Saved());

            AssertOk(Service.Post_Phone("2", token, string.Empty));
            Assert.DoesNotContain("13800001111", Saved());
        }

        [Fact]
        public void ResourcesOfAFolderAndByNameDownloadWithTheirSize()
        {
            string token = Token();
            // Folder "0" lists the top-level folders by name, while folder "1" lists its files
            // with IDs, sizes and download URLs.
            baseinfo root = Service.get_ResourceList(token, "0", string.Empty, "1", "1");
            AssertOk(root);
            Assert.Equal(new[] { "教学设计", "课件素材" }, js.Deserialize<resourcereturn>(root.Msg).Data.Select(r => r.Resou_Name));

            baseinfo files = Service.get_ResourceList(token, "1", string.Empty, "1", "1");
            var list = js.Deserialize<resourcedetailreturn>(files.Msg).Data;
            Assert.Equal(new[] { 3, 4 }, list.Select(r => r.ID));
            string local = Path.Combine(dir, "oss", "res", "design2.txt");
            // The reported Size must equal the byte length of the served file.
            Assert.Equal(new FileInfo(local).Length, list[1].Size);

            string saved = Path.Combine(dir, "down.txt");
            Assert.True(PubMethod.HttpDownload(list[1].DownUrl, saved));
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(saved));
            Assert.False(PubMethod.HttpFileExist(server.Url + "oss/res/none.txt"));
            // saved already exists from the earlier download, so the File.Exists check shows that
            // a failed download leaves no file at the target.
            Assert.False(PubMethod.HttpDownload(server.Url + "oss/res/none.txt", saved));
            Assert.False(File.Exists(saved));

            // The name filter "第二" finds one file in folder 1 and none in folder 2.
            var found = js.Deserialize<resourcedetailreturn>(Service.get_ResourceList(token, "1", "第二", "1", "1").Msg).Data;
            Assert.Equal("第二单元教学设计", found.Single().Resou_Name);
            Assert.Empty(js.Deserialize<resourcedetailreturn>(Service.get_ResourceList(token, "2", "第二", "1", "1").Msg).Data);
        }

        [Fact]
        public void AQuoteComesFromTheList()
        {
            baseinfo reply = Service.Post_MingYan(Token());
            AssertOk(reply);
            mingyan quote = js.Deserialize<mingyaninfo>(reply.Msg).Data.Say_Arr;
            // The quote picked is not fixed, so it is only checked to appear in the saved data.
            Assert.Contains(quote.Content, Saved());
            Assert.Contains(quote.Author, Saved());
        }

        [Fact]
        public void LessonsOfABookDownloadAndDecrypt()
        {
            baseinfo reply = Service.Post_Lesson(Token(), "1", "11", string.Empty);
            AssertOk(reply);
            var lessons = js.Deserialize<lessonInfo>(reply.Msg).Data;
            Assert.Equal(new[] { "101", "102" }, lessons.Select(l => l.ID));

            string ppt = Path.Combine(dir, "les.ppt"), plain = Path.Combine(dir, "les.txt");
            Assert.True(PubMethod.HttpDownload(server.Url + "oss/" + lessons[0].File_Path, ppt));
            // The served lesson file is encrypted; DescFile writes a decrypted copy that must
            // begin with the lesson text.
            ComMethod.DescFile(ppt, plain);
            Assert.StartsWith("第一课", File.ReadAllText(plain));

            string zip = Path.Combine(dir, "les.zip"), res = Path.Combine(dir, "res");
            Assert.True(PubMethod.HttpDownload(server.Url + "oss/" + lessons[1].File_Path, zip));
            // A zipped lesson is unpacked first, and its main.swf is decrypted into index.swf.
            PubMethod.UnZip(zip, res);
            ComMethod.DescFile(Path.Combine(res, "main.swf"), Path.Combine(res, "index.swf"));
            Assert.StartsWith("第二课", File.ReadAllText(Path.Combine(res, "index.swf")));
            Assert.Equal("0", Service.Post_Lesson(Token(), "1", "99", string.Empty).Status);
        }

        [Fact]
        public void FeedbackIsSentListedOpenedAndReplied()
        {
            string token = Token();
            var questions = js.Deserialize<questionInfo>(Service.Post_QuestionList(token).Msg).Data;
            // The seed data holds one question, already read.
            Assert.Equal("1", questions.Single().Is_Read);

            baseinfo sent = Service.Post_Question(token, "希望增加练习题");
            AssertOk(sent);
            Assert.Equal("1", js.Deserialize<statusChangeinfo>(sent.Msg).Status);
            // Empty feedback content is refused.
            Assert.Equal("0", Service.Post_Question(token, string.Empty).Status);

            baseinfo thread = Service.Post_QuestionDetail(token, "1");
            AssertOk(thread);
            questionreturn data = js.Deserialize<questionreturnInfo>(thread.Msg).Data;
            Assert.Equal("1", data.ID);
            Assert.Equal("客服", data.Get_Has_Many.Single().Name);

            // After the send and the opening, both questions are listed with the new one last, and
            // each has Is_Read "0".
            questions = js.Deserialize<questionInfo>(Service.Post_QuestionList(token).Msg).Data;
            Assert.Equal(new[] { "课件下载很慢怎么办？", "希望增加练习题" }, questions.Select(q => q.Content));
            Assert.All(questions, q => Assert.Equal("0", q.Is_Read));

            AssertOk(Service.Post_QuestionReply(token, "1", "谢谢"));
            data = js.Deserialize<questionreturnInfo>(Service.Post_QuestionDetail(token, "1").Msg).Data;
            // The reply is appended after the existing staff message, at index 1.
            Assert.Equal("谢谢", data.Get_Has_Many[1].Content);
            Assert.Equal("0", Service.Post_QuestionReply(token, "99", "谢谢").Status);
        }

        [Fact]
        public void PasswordChangeNeedsTheOldPassword()
        {
            string token = Token();
            baseinfo refused = Service.Post_ChangePassword(token, "bad", "abcdef");
            Assert.Equal("0", refused.Status);
            Assert.Equal("原密码错误", refused.Msg);

            // Changing the password only affects this test's copy of data.json, so other tests
            // still log in with "123456".
            AssertOk(Service.Post_ChangePassword(token, "123456", "abcdef"));
            Assert.Equal("0", Service.Post_LoginIn("teacher", "123456", "1").Status);
            Assert.NotNull(Login("teacher", "abcdef").Data.Token);
        }
    }
}
