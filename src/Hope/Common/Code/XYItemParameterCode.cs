namespace Hope.Common.Code
{
    /// <summary>
    /// Byte keys for item parameters, 0 to 23. Unlike PlayerEntityCode, Id takes 0, so a default
    /// key means Id.
    /// </summary>
    public enum XYItemParameterCode : byte
    {
        Id  = 0 , //ID
        Category = 1 , //大类
        SubCategory = 2 , //小类
        Name = 3 , //名称
        Level = 4 , //等级
        TotalAmount = 5 , //已有数量
        TargetAmount = 6 , //目标数量
        Quality  = 7 , //白绿蓝紫金黑...
        Price = 8 , //价格
        GainList = 9 , //增益列表
        Desc = 10 , //描述
        MinLevel = 11 , //最小等级
        MaxLevel = 12 , //最大等级
        IsUsed = 13 , //是否被使用
        EquipmentType = 14 , //装备类型 武器 头盔 项链 护肩 护甲 护手 腰带 护腿 鞋子 饰品 
        IsLock = 15 , //是否被锁定，不能被使用
        MonsterName = 16 , //怪物名字
        ActivityName = 17 , //活动名字
        EnableContinuousCombat = 18 ,
        Consume = 19,
        IsFight = 20,
        
        消耗元宝数量  =21 , 
        消耗补天数量  = 22,
        消耗银币数量 = 23
    }
}
