/*
 * Announcement data holding a title and its content text.
 */
namespace Hope.Common.Protocol
{
    /// <summary>
    /// 游戏内公告对象
    /// </summary>
    public class AnnouncementObject
    {
        public string title;
        public string content;
    }
}
