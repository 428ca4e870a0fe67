namespace Hope.Common.Code
{
    /// <summary>
    /// Reply keys read by name in some views; each value is the key sibling views read for the same
    /// field, so names for one field share a value (the lists' row keys 1 and 2 are name and value).
    /// </summary>
    public enum ParameterCode : byte
    {
        Id = 0, ID = 0, MasterId = 0,
        Items = 1, ArrayList = 1, String = 1, Key = 1, CoinType = 1,
        分类 = 2, Suffix = 2, Value = 2, 设置允许段数 = 2,
        名字 = 3, Name = 3, 个人分数 = 3, Yuanbao = 3,
        等级 = 4, Level = 4, 怪物等级 = 4, 境界 = 4,
        拥有数量 = 5,
        品质 = 7, Quality = 7,
        Price = 8,
        属性列表 = 9, Property = 9,
        描述 = 10, Description = 10,
        是否已装备 = 13, IsEquipment = 13,
        怪物名字 = 16,
        副本名字 = 17,
        连续战斗中 = 18, 是否连续战斗 = 18,
        pointCode = 19,
        挑战 = 20, 是否挑战副本 = 20,
        消耗元宝 = 22,
        消耗银币 = 23,
        消耗灵石 = 24, Lingshi = 24,
        level_strengthen = 31,
        ZhongpinLingshi = 39,
        ShangpinLingshi = 40,
        所在层数 = 43,
        剩余次数 = 46,
        总次数 = 47,
        副本当前最高层数 = 48,
    }

    /// <summary>
    /// Detail keys for the 西游 race and treasure views, used uncast as byte keys. 消耗补天 has no
    /// sibling key and takes a free one.
    /// </summary>
    public static class COMM
    {
        public static class ParameterCode
        {
            public const byte ObjectId = 0, 类型 = 2, 数值 = 2, 名称 = 3, 等级 = 4, Type = 7, 列表 = 9, bool_data = 13, 消耗 = 19, 消耗元宝 = 22, 消耗补天 = 25;
        }
    }
}
