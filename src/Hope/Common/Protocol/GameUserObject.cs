namespace Hope.Common.Protocol
{
    /// <summary>
    /// 游戏用户模型
    /// </summary>
    public class GameUserObject
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public int id;
        /// <summary>
        /// 用户名
        /// </summary>
        public string username;
    }
}
