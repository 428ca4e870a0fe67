/*
 * Record pairing a user_id with a ref_id value.
 */
namespace Hope.Common.Protocol
{
    /// <summary>
    /// 玩家分销表
    /// </summary>
    public class UserDistribution
    {
        public int user_id;
        public int ref_id;
    }
}
