using System;

namespace Hope.Common.Protocol
{
    //游戏用户订单模型
    public class GameOrderObject
    {
        /// <summary>
        /// Prices and amounts are ints, so they hold whole units only. order_status and pay_status
        /// are bytes, so every code must fit in 0–255.
        /// </summary>
        public int id; // ID
        public string item_body; // 产品描述
        public string code; // 自己生成的唯一码
        public string order_sn; // 订单号，生成订单时产生
        public string good_sn; //  商品编号（新增）
        public string prop_list;
        public int crystal_amount; // 钻石数量
        public int total_price; // 价格
        public int amount; // 数量
        public int price; //  折扣价
        public byte order_status; // 101新建 102已取消 103已支付 104已经过期 105充值完成
        public byte pay_status; // 0未支付 1已支付 2已退款
        public short prop_id; // 结合WechatConfig表的ID
        public string gameobject_id; // 实际游戏内商品名（非必须）
        public string prepay_id; // 已经预支付的ID
        public string package; // Android唯一需要的字段
        public string noncestr; // 通用握手暗号
        public string timestamp; // 临时标记，现在用来做刷礼包判断是否3天
        public string sign; // 通用加密后的包
        public DateTime created_at; // 创建时间
        public int gift_day_amount; // 礼包当天赠送钻石
        public string transaction_id;
        public bool received;
    }

    //上架商品
    public class GameGoodObject
    {
        /// <summary>
        /// server_id is a short but target_server_id is a byte, so a trade target must be 0–255.
        /// display_order is also a byte, capping priority at 255. Quantities and prices are whole
        /// ints.
        /// </summary>
        public int user_id; //  上架玩家的ID
        public short server_id; //  上架玩家的区号
        public string server_name; //  上架玩家的区服的名称
        public int player_id; //  上架玩家的角色ID
        public string player_name; //  上架玩家的角色名称
        public byte target_server_id; //  交易目的区号
        public string good_sn; //  商品编号
        public string title; //  商品名称
        public string desc; //  描述
        public int stock; //  库存
        public int stock_available; //  可用库存
        public int stock_sold; //  已卖库存
        public int price; //  价格
        public int list_price; //  标价
        public short prop_id; //  道具编号
        public string gameobject_id; //  物体编号
        public string prop_list; //  道具列表
        public int crystal_amount; //  单件的荧光碎片数量
        public string sprite; //  图片ID
        public BazaarStatusTypeCode status; //  状态
        public byte display_order; //  优先级（越大越靠前）
        public int gift_day_amount; //  礼包当天赠送钻石
        public bool rmb_only; //  仅收RMB
        public bool online; //  是否在线（1是/0否）
        public string close_reason; //  冻结原因
        public int total_limit; //  限量
    }
}
