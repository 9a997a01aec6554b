/*
 * Reuses the chapter window as is, exposing its uCChapter1 control as uCShiXunChapter1.
 */
namespace UCShiXueChapter
{
    /// <summary>
    /// 师训的课程章节窗口：与课程章节窗口相同
    /// </summary>
    public class ChapterShiXun : StudyObnoVel.Chapter
    {
        public UCChapter.UCChapter uCShiXunChapter1
        {
            get { return uCChapter1; }
        }
    }
}
