using System.Collections.Generic;

namespace Hope.Common.Protocol
{
    /// <summary>
    /// 邮件
    /// </summary>
    public class GameMail
    {
        /// <summary>
        /// Unset fields stay null; a missing player_id_list is null, not empty.
        /// </summary>
        public int id; //  ID
        public string title; //  标题
        public string content; //  内容
        public List<int> player_id_list; //  不为空自动转换
        public string prop_list; //  可为空默认
    }

    /// <summary>
    /// 邮件日志
    /// </summary>
    public class GameMailLog
    {
        public int id; //  ID
        public int mail_id; //  邮件ID
        public int server_id; //  服务器ID
        public int player_id; //  玩家ID
    }
}
