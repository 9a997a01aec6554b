/*
 * Static fields shared by all windows and controls; ProjectName and G_Sub_Id come from App.config
 * when the class is first used, and the others start empty, zero or null until screens set them.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Common
{
    /// <summary>
    /// 全局变量：登录信息、当前课程分类和页面状态，各模块之间共用
    /// </summary>
    public static class @global
    {
        /// <summary>
        /// 项目名称和项目编号，取自程序的 App.config
        /// </summary>
        public static string ProjectName = ConfigurationManager.AppSettings["ProjectName"];
        /// <summary>
        /// Read with no fallback, so a missing App.config key leaves it null.
        /// </summary>
        public static string G_Sub_Id = ConfigurationManager.AppSettings["Sub_Id"];

        /// <summary>
        /// PassWordEdit sends this as the token for Post_ChangePassword.
        /// </summary>
        public static string G_token = string.Empty;
        public static string G_UserName = string.Empty;
        public static string G_QrCodeUrl = string.Empty;
        public static subinfo G_DataALL;
        public static string G_Oss_Url = string.Empty;
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public static List<licate> G_Licateall = new List<licate>();
        public static string G_TabType = string.Empty;
        /// <summary>
        /// 当前显示的课程分类（由 UCCourse.m_TeachingInfo 保存）
        /// </summary>
        public static licate G_Teachinfo;
        /// <summary>
        /// 1：从课程章节返回时恢复 G_Teachinfo
        /// </summary>
        public static int G_ReturnType = 0;
        public static int G_Type = 0;
        /// <summary>
        /// 课程页当前页码（由 UCCourse.NowPage 保存）
        /// </summary>
        public static int G_PageNum = 0;
        public static lessonInfo G_lessonInfo;
        public static bool G_IsDownLoad = false;
        /// <summary>
        /// Reset by each new FrmExit and set true only by its OK button.
        /// </summary>
        public static bool IsExit = false;
        public static string G_Phone = string.Empty;
        public static string g_phonereturndata = string.Empty;
        /// <summary>
        /// 短信提醒操作：1 同意，2 修改号码，3 取消提醒，4 关闭窗口
        /// </summary>
        public static int optype = 0;
    }
}
