/*
 * Shapes for JSON bodies whose payload sits under a data member holding type, id and attributes,
 * either as one item or as an array. Error bodies carry status and code, and Error422 adds a
 * detail string array.
 */
namespace Hope.Common.Protocol
{
    public class Error422
    {
        public int status;
        public string code;
        public string[] detail;
    }

    /// <summary>
    /// T fixes the type of attributes, so one wrapper serves any record type.
    /// </summary>
    public class JsonItem<T>
    {
        public string type;
        public int id;
        public T attributes;
    }

    public class SingleJsonData<T>
    {
        public JsonItem<T> data;
    }

    public class ListJsonData<T>
    {
        public JsonItem<T>[] data;
    }

    public class Error422Response
    {
        public Error422[] errors;
    }

    public class DiscuzUser
    {
        public int id;
        public string username;
        public string avatarUrl;
        public bool mobile_ready;
        public bool wechat_ready;
        public bool game_manager;
        public PlayerStatus status;
        public bool game_tester;

        /// <summary>
        /// 是否允许购买 RMB 商品
        /// </summary>
        public bool can_pay;

        public bool has_password;
        public int name_changed_amount;
    }

    public class DiscuzLoginResponse
    {
        public Data data;

        public class Data
        {
            public string type;
            /// <summary>
            /// Unlike JsonItem.id, this id is held as a string.
            /// </summary>
            public string id;
            public Attribute attributes;
        }

        public class Attribute
        {
            public string token_type;
            /// <summary>
            /// expires_in is kept as a string rather than a number.
            /// </summary>
            public string expires_in;
            public string access_token;
            public string refresh_token;
        }
    }
}
