namespace Hope.Common.Dto
{
    /// <summary>
    /// The shop's requests, sent cast to OperationEventCode, so each value is that of the event it
    /// asks for (请求充值 is the Alipay order, 奇珍异宝_支付宝下单, as 购买奇珍异宝 is the YouLong one); the
    /// one with no such event takes a value no event has. The digits ending some names do not fit a
    /// short, so they are not values.
    /// </summary>
    public enum ActionCode : short
    {
        请求货币详情085500 = 160,
        购买奇珍异宝085360 = 3543,
        请求充值配置088010 = 3544,
        请求月卡配置086170 = 3545,
        请求永久卡配置086170 = 3546,
        请求等级战令配置086170 = 3547,
        领取大月卡每日礼包085360 = 3548,
        请求超值礼包列表086170 = 3549,
        请求每日累积列表 = 3550,
        领取战令基础奖励85360 = 3551,
        领取战令高级奖励85360 = 3552,
        领取每日累积奖励85360 = 3553,
        领取首次充值奖励085360 = 3554,
        购买商品086170 = 9068,
        请求充值088010 = 3542,
        请求角色面板086180 = 9301,
    }
}
