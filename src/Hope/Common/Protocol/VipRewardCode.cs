namespace Hope.Common.Protocol
{
    /// <summary>
    /// VIP激活码模型
    /// </summary>
    public class VipRewardCode
    {
        /// <summary>
        /// prop_list is one string, not a parsed list.
        /// </summary>
        public int id; //  ID
        public string code; //  激活码
        public string prop_list; //  道具
    }
}
