/*
 * Two plain response shapes: a token set with type, expiry, access and refresh strings, and a user
 * record with id, nickname and headimgurl.
 */
namespace Hope.Common.Protocol
{
    /// <summary>
    /// 发送accessToken时返回的对象
    /// </summary>
    public class TokenObject
    {
        public string token_type;
        public string expires_in;
        public string access_token;
        public string refresh_token;
    }

    /// <summary>
    /// 请求微信用户信息时返回的对象
    /// </summary>
    public class WechatObject
    {
        public int user_id;
        public string nickname;
        public string headimgurl;
    }
}
