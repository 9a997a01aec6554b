/*
 * Every public call names an action and its form fields and goes through Post, which reduces the
 * reply to a baseinfo; none checks its arguments. Callers pass the result to FrmMessage.IsSuccess
 * and, on success, deserialize the full reply text found in Msg into the model for that call.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace Common
{
    /// <summary>
    /// 学习云服务接口。每个调用以表单 POST 到 ServerUrl + 接口名，读取返回的 JSON：
    /// 无法连接时返回 null；Status 为 "1" 时返回 Status "1"，Msg 为整段返回文本；
    /// 否则返回 Status "0"，Error_Code 和 Msg 取自返回内容（1005：token 失效）。
    /// </summary>
    public static class Service
    {
        /// <summary>
        /// Read once when the class is first used; the action name is appended by plain
        /// concatenation, so the configured value must end with the separator the server's paths
        /// need.
        /// </summary>
        public static string ServerUrl = ConfigurationManager.AppSettings["ServerUrl"];

        private static baseinfo Post(string action, NameValueCollection fields)
        {
            string text;
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // UploadValues posts the fields form-encoded; the reply bytes are read as
                    // UTF-8.
                    text = Encoding.UTF8.GetString(wc.UploadValues(ServerUrl + action, fields));
                }
            }
            catch (WebException)
            {
                // Covers no connection as well as an HTTP error status; both give null, which
                // IsSuccess reports as msg9001.
                return null;
            }
            baseinfo reply;
            try
            {
                // Only Status, Msg and Error_Code are taken here; other keys such as Data are left
                // for the caller's own parse.
                reply = new JavaScriptSerializer().Deserialize<baseinfo>(text);
            }
            catch (ArgumentException)
            {
                // Text that is not valid JSON throws ArgumentException and is treated like no
                // reply.
                return null;
            }
            if (reply == null)
                return null;
            // The raw text replaces the parsed Msg so the caller can read the call's own fields
            // from it.
            if (reply.Status == "1")
                return new baseinfo { Status = "1", Msg = text };
            // Anything but Status "1", an absent Status included, becomes a failure that keeps the
            // server's code and message.
            return new baseinfo { Status = "0", Error_Code = reply.Error_Code, Msg = reply.Msg };
        }

        /// <summary>
        /// 登录
        /// </summary>
        public static baseinfo Post_LoginIn(string name, string psw, string sub_id)
        {
            // The password goes in the form body as entered.
            return Post("login", new NameValueCollection { { "name", name }, { "psw", psw }, { "sub_id", sub_id } });
        }

        /// <summary>
        /// 项目联系电话
        /// </summary>
        public static baseinfo get_ProjectPhone(string sub_id)
        {
            return Post("project_phone", new NameValueCollection { { "sub_id", sub_id } });
        }

        /// <summary>
        /// 短信提醒：type "1" 设置手机号，"2" 取消提醒
        /// </summary>
        public static baseinfo Post_Phone(string type, string token, string phone)
        {
            // phone is sent for both types; cancelling still posts whatever phone holds.
            return Post("phone", new NameValueCollection { { "type", type }, { "token", token }, { "phone", phone } });
        }

        /// <summary>
        /// 教学资源：pid 为 0 时是资源文件夹，否则是该文件夹下名称含 name 的文件
        /// </summary>
        public static baseinfo get_ResourceList(string token, string pid, string name, string page, string type)
        {
            // All five values are sent as text, so numeric IDs such as studyresource.ID must be
            // converted first.
            return Post("resource_list", new NameValueCollection { { "token", token }, { "pid", pid }, { "name", name }, { "page", page }, { "type", type } });
        }

        /// <summary>
        /// 随机名言
        /// </summary>
        public static baseinfo Post_MingYan(string token)
        {
            return Post("mingyan", new NameValueCollection { { "token", token } });
        }

        /// <summary>
        /// 系统消息列表
        /// </summary>
        public static baseinfo Post_SysMessageList(string token)
        {
            return Post("sys_message_list", new NameValueCollection { { "token", token } });
        }

        /// <summary>
        /// 系统消息标为已读
        /// </summary>
        public static baseinfo Post_ChangeStatus(string token, string id)
        {
            return Post("change_status", new NameValueCollection { { "token", token }, { "id", id } });
        }

        /// <summary>
        /// 教材的课件
        /// </summary>
        public static baseinfo Post_Lesson(string token, string type, string lib_id, string les_id)
        {
            return Post("lesson", new NameValueCollection { { "token", token }, { "type", type }, { "lib_id", lib_id }, { "les_id", les_id } });
        }

        /// <summary>
        /// 意见反馈列表
        /// </summary>
        public static baseinfo Post_QuestionList(string token)
        {
            return Post("question_list", new NameValueCollection { { "token", token } });
        }

        /// <summary>
        /// 提交意见反馈
        /// </summary>
        public static baseinfo Post_Question(string token, string content)
        {
            return Post("question_add", new NameValueCollection { { "token", token }, { "content", content } });
        }

        /// <summary>
        /// 一条反馈及其回复
        /// </summary>
        public static baseinfo Post_QuestionDetail(string token, string id)
        {
            return Post("question_detail", new NameValueCollection { { "token", token }, { "id", id } });
        }

        /// <summary>
        /// 回复一条反馈
        /// </summary>
        public static baseinfo Post_QuestionReply(string token, string id, string content)
        {
            return Post("question_reply", new NameValueCollection { { "token", token }, { "id", id }, { "content", content } });
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public static baseinfo Post_ChangePassword(string token, string oldpsw, string newpsw)
        {
            return Post("change_password", new NameValueCollection { { "token", token }, { "oldpsw", oldpsw }, { "newpsw", newpsw } });
        }
    }
}
