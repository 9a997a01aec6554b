/*
 * Declares two delegate types, each taking one string and returning nothing.
 */
using Common;


namespace UCCourse
{
    public delegate void CheckBookTable(string str);
    
    public delegate void ShowBooKDetail(string str);
}
