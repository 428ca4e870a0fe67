namespace Hope.Common.Protocol
{
    //新开广告模式战报统计model
    public class DzqGameAdBattleLogWebModel
    {
        /// <summary>
        /// Public fields only; unset strings stay null, ints stay 0.
        /// </summary>
        public int id; //  ID
        public int server_id; //  服务器ID
        public string server_name; //  服务器名称(非数据库字段)
        public short status; //  领取状态，详见ST_GAME_AD_BATTLE_LOG
        public int ad_value; //  脚本版本值
        public int v; //  协议版本值
    }
}
