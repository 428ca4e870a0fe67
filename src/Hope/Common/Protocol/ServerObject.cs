/*
 * Holds one game server's record: its address, state flags, opening and maintenance times, version
 * and upgrade details, and type. The url property joins server_ip and server_port, and JsonIgnore
 * keeps Newtonsoft.Json from writing it.
 */
using Newtonsoft.Json;
using Hope.Common.Code;
using System;

namespace Hope.Common.Protocol
{
    public class ServerObject
    {
        public int id; //  ID
        public string name; //  名称
        public int status; //  状态，详见ST_SERVER
        public bool recommend; //  推荐服务器
        public string category; //  分类
        public string server_ip; //  IP地址
        public int server_port; //  端口
        public string api_url; // api地址
        public string database_ip; //  后台数据库IP
        public DateTime open_at; //  开服时间
        public DateTime closed_at; //  维护开始
        public string config_name; //  文件配置名称
        public int parent_server_id; //  父区ID
        public PublishType type; //  服务器发布类型
        public string version; //  服务器当前版本
        public string upgrade_url; //  服务器当前版本升级包下载地址
        public string upgrade_content; //  服务器升级文字说明
        public int region2; //  区域
        public string fight_url; //  报战链接
        public ServerType server_type; //  游戏类型
        public bool is_open;
        public byte order;
        public bool can_pay;
        public bool can_trade;

        [JsonIgnore]
        public string url
        {
            // A server_ip of "host" with port 8080 gives "host:8080"; no scheme is added.
            get { return server_ip + ":" + server_port; }
        }
    }
}
