/*
 * Shapes of the server's JSON replies. Service itself reads only the baseinfo keys and, on
 * success, returns the whole reply text in Msg, so a caller deserializes that text into the type
 * here for the call, such as LoginInfo or resourcereturn. Property names are the JSON keys and
 * must keep matching them.
 */
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// 服务器返回的基本信息
    /// </summary>
    public class baseinfo
    {
        /// <summary>
        /// Service sets only "1" (success) or "0" (failure).
        /// </summary>
        public string Status { get; set; }
        public string Msg { get; set; }
        /// <summary>
        /// Filled only on failure; "1005" means the token expired and FrmMessage.IsSuccess shuts
        /// the program down.
        /// </summary>
        public string Error_Code { get; set; }
    }

    #region 登录
    public class LoginInfo : baseinfo
    {
        public logindata Data { get; set; }
    }
    public class logindata
    {
        public string Token { get; set; }
        public string QrCodeUrl { get; set; }
        public subinfo SubInfo { get; set; }
    }
    public class subinfo
    {
        /// <summary>
        /// Prefix for covers and courseware: the address is this plus Lib_Img or File_Path, with no
        /// separator added.
        /// </summary>
        public string Oss_Url { get; set; }
        public List<licate> Sub_Info { get; set; }
    }
    /// <summary>
    /// 课程分类；Lib_Arr 的每一组是课程页的一页教材
    /// </summary>
    public class licate
    {
        public string ID { get; set; }
        /// <summary>
        /// Outer list is the pages, inner list the books on one page.
        /// </summary>
        public List<List<teachbookall>> Lib_Arr { get; set; }
    }
    public class teachbookall
    {
        public string ID { get; set; }
        public string Lib_Name { get; set; }
        /// <summary>
        /// 封面图片在 Oss_Url 下的路径
        /// </summary>
        public string Lib_Img { get; set; }
        public List<lesson> Les_Arr { get; set; }
    }
    /// <summary>
    /// 课件：File_Path 是课件在 Oss_Url 下的路径
    /// </summary>
    public class lesson
    {
        public string ID { get; set; }
        public string Les_Name { get; set; }
        public string File_Name { get; set; }
        public string File_Path { get; set; }
        /// <summary>
        /// Compared with the [version] entry in the book's local config.ini to choose Open or
        /// Download.
        /// </summary>
        public string Version { get; set; }
    }
    public class lessonInfo
    {
        public List<lesson> Data { get; set; }
    }
    #endregion

    #region 项目电话、名言
    public class projectPhone
    {
        public phonedata Data { get; set; }
    }
    public class phonedata
    {
        public string Sub_Tel { get; set; }
    }
    public class mingyaninfo
    {
        public mingyandata Data { get; set; }
    }
    public class mingyandata
    {
        public mingyan Say_Arr { get; set; }
    }
    public class mingyan
    {
        public string Content { get; set; }
        public string Author { get; set; }
    }
    #endregion

    #region 系统消息、反馈
    public class sysMessageinfo
    {
        public sysMessagedata Data { get; set; }
    }
    public class sysMessagedata
    {
        public List<sysMessage> Data { get; set; }
    }
    public class sysMessage
    {
        public string ID { get; set; }
        public string Msg_Title { get; set; }
        public string Msg_Content { get; set; }
        /// <summary>
        /// Kept as the server's text, not parsed into a date.
        /// </summary>
        public string Created_at { get; set; }
        /// <summary>
        /// "0" 未读，"1" 已读
        /// </summary>
        public string ReadStatus { get; set; }
    }
    /// <summary>
    /// Declares its own Status and Msg instead of deriving from baseinfo, so it has no Error_Code.
    /// </summary>
    public class statusChangeinfo
    {
        public string Status { get; set; }
        public string Msg { get; set; }
    }
    public class questionInfo
    {
        public List<question> Data { get; set; }
    }
    public class question
    {
        public string ID { get; set; }
        public string Content { get; set; }
        public string Created_at { get; set; }
        /// <summary>
        /// "1"：有未读的回复
        /// </summary>
        public string Is_Read { get; set; }
    }
    public class questionreturnInfo
    {
        public questionreturn Data { get; set; }
    }
    public class questionreturn
    {
        public string ID { get; set; }
        /// <summary>
        /// The replies to this feedback item.
        /// </summary>
        public List<questionreply> Get_Has_Many { get; set; }
    }
    public class questionreply
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public string Created_at { get; set; }
    }
    #endregion

    #region 教学资源
    public class resourcereturn : baseinfo
    {
        public List<studyresource> Data { get; set; }
    }
    /// <summary>
    /// 资源文件夹
    /// </summary>
    public class studyresource
    {
        /// <summary>
        /// An int, while Service.get_ResourceList takes pid as a string, so a folder ID has to be
        /// converted to text to list its files.
        /// </summary>
        public int ID { get; set; }
        public string Resou_Name { get; set; }
    }
    public class resourcedetailreturn
    {
        public List<studyresourceMore> Data { get; set; }
    }
    /// <summary>
    /// 资源文件；Size 是字节数，DownUrl 是完整的下载地址
    /// </summary>
    public class studyresourceMore
    {
        public int ID { get; set; }
        public string Resou_Name { get; set; }
        public string File_Name { get; set; }
        public string File_Ext { get; set; }
        public long Size { get; set; }
        public string Updated_At { get; set; }
        /// <summary>
        /// Used as is; unlike courseware and covers it needs no Oss_Url prefix.
        /// </summary>
        public string DownUrl { get; set; }
        public string Remark { get; set; }
        public bool IsCheck { get; set; }
    }
    #endregion
}
