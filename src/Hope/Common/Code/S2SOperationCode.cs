/*
 * Short-backed operation codes; value 3 adds a V2 form of value 1.
 */
namespace Hope.Common.Code
{
    public enum S2SOperationCode : short
    {
        发送跨服频道消息 = 1,
        发送跨服邮件 = 2,
        发送跨服频道消息V2 = 3
    }
}
