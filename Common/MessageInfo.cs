/*
 * Shared prompt texts keyed by code so screens use one wording; FrmMessage.IsSuccess shows msg9001
 * whenever a Service call returns null.
 */
namespace Common
{
    /// <summary>
    /// 提示信息
    /// </summary>
    public static class MessageInfo
    {
        public static string msg0001 = "课件不存在，请先下载！";
        public static string msg0002 = "文件不存在或下载失败！";
        public static string msg0003 = "课件下载成功！";
        public static string msg0005 = "文件下载成功！";
        public static string msg0006 = "文件已存在！";
        public static string msg0007 = "正在下载，请稍候……";
        public static string msg1001 = "请输入账号！";
        public static string msg1002 = "请输入密码！";
        public static string msg1005 = "请输入手机号！";
        public static string msg1006 = "手机号格式不正确！";
        /// <summary>
        /// Shown for both a failed connection and an unreadable reply.
        /// </summary>
        public static string msg9001 = "无法连接服务器，请检查网络！";
        public static string msg9002 = "课件信息不完整！";
        public static string msg9003 = "没有可用的课程分类！";
        public static string msg9004 = "该分类下没有教材！";
    }
}
