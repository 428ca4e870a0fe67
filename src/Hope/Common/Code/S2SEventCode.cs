/*
 * Short-backed event codes whose values match the first two S2SOperationCode members.
 */
namespace Hope.Common.Code
{
    public enum S2SEventCode : short
    {
        发送跨服频道消息 = 1,
        发送跨服邮件 = 2,
    }
}
