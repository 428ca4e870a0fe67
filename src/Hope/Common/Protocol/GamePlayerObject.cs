/*
 * Player record tying a character to a user_id and a server_id, with name, level, character_id and
 * creation and update times.
 */
using Hope.Common.Code;
using System;

namespace Hope.Common.Protocol
{
    /// <summary>
    /// 玩家表模型
    /// </summary>
    public class GamePlayerObject
    {
        public int id;
        public string name;
        /// <summary>
        /// 用户ID
        /// </summary>
        public int user_id;
        public int server_id;
        public int level;
        public int character_id;
        public DateTime created_at; //  角色创建时间
        public DateTime updated_at; //  最后修改时间
    }
}
