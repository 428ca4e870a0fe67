namespace Hope.Common.Protocol
{
    /// <summary>
    /// 论坛玩家发帖表
    /// </summary>
    public class UserPost
    {
        /// <summary>
        /// content is null when not filled.
        /// </summary>
        public string content;
    }
}
