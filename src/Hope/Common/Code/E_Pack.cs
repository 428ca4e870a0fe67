namespace Hope.Common.Code
{
    /// <summary>
    /// Equipment detail keys of 装备详情视图, the keys its twins read. E_Pack.Id is 0, the id inside
    /// an item; 主Id is 1, the upgrade's main id in the material list.
    /// </summary>
    public enum E_Pack : byte { Id = 0, 主Id = 1, 装备信息A = 1, 装备信息B = 2, 装备列表 = 2 }

    public enum E_Equipment : byte { Name = 3, 等级 = 4, 属性列表 = 9, 分类 = 14, 属性列表未保存 = 32, 额外属性未保存 = 33, 额外属性 = 38 }

    public enum E_装备 : byte { 品质 = 7, 是否锁定 = 15 }

    public enum E_GainData : byte { Name = 1, Value = 2, Quality = 3 }

    /// <summary>
    /// Training list keys of 西游修行视图, as 修行视图 reads them.
    /// </summary>
    public enum E_XiuXing_Item : byte { Id = 0, 列表 = 1, 名字 = 3, 等级 = 4, 品质 = 7, 描述 = 10, 消耗 = 22 }
}
