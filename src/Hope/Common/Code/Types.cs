namespace Hope.Common.Code
{
    /// <summary>
    /// This is an example of a custom code class for OperationResponse-Dictionaries.
    /// It has no special functionality but makes the data more readable.
    /// </summary>
    public enum ItemParameterCode : byte
    {
        /// <summary>
        /// 物品Id
        /// </summary>
        Id,
        /// <summary>
        /// 大类型
        /// </summary>
        Category,
        /// <summary>
        /// 小类型
        /// </summary>
        SubCategory,
        /// <summary>
        /// 名称
        /// </summary>
        Name,
        /// <summary>
        /// 等级
        /// </summary>
        Level,
        /// <summary>
        /// Carries no explicit value, so it takes the one after Level. Inserting or removing any
        /// member above it shifts this code and every later implicit one.
        /// </summary>
        TotalAmount,
        /// <summary>
        /// 目标数量
        /// </summary>
        TargetAmount,
        /// <summary>
        /// 品质
        /// </summary>
        Quality,
        /// <summary>
        /// 价格
        /// </summary>
        Price,
        /// <summary>
        /// 获取途径
        /// </summary>
        GainList,
        /// <summary>
        /// 描述
        /// </summary>
        Desc,
        /// <summary>
        /// 最小等级 用于招式等需要等级结构的物品 
        /// </summary>
        MinLevel,
        /// <summary>
        /// 最大等级 用于招式等需要等级结构的物品 
        /// </summary>
        MaxLevel,
        /// <summary>
        /// Its byte value follows MaxLevel. Client and server must hold the same member order,
        /// since only the number crosses the wire.
        /// </summary>
        IsUsed,
        /// <summary>
        /// 装备类型
        /// </summary>
        EquipmentType,
        /// <summary>
        /// 道具是否锁定
        /// </summary>
        IsLock,
        /// <summary>
        /// 怪物名
        /// </summary>
        MonsterName,
        /// <summary>
        /// 活动名称
        /// </summary>
        ActivityName,
        /// <summary>
        /// 是否开启连攻
        /// </summary>
        EnableContinuousCombat,
        /// <summary>
        /// 消耗数量
        /// </summary>
        Consume,
        /// <summary>
        /// Implicitly numbered like its neighbours, so its value depends on every member declared
        /// before it.
        /// </summary>
        IsFight,
        /// <summary>
        /// 城市
        /// </summary>
        City,
        /// <summary>
        /// 升级消耗元宝
        /// </summary>
        升级消耗元宝,
        /// <summary>
        /// 升级消耗银币
        /// </summary>
        升级消耗银币,
        /// <summary>
        /// 升级消耗灵石
        /// </summary>
        升级消耗灵石,

        /// <summary>
        /// Pinned to 31 so the codes after it stay fixed no matter how many members precede it. If
        /// the earlier implicit run grows past 30, two names share a value, and the compiler does
        /// not reject that.
        /// </summary>
        EnhanceAmount = 31,

        /// <summary>
        /// Numbered 32, continuing from the pinned EnhanceAmount.
        /// </summary>
        UnSaveGains,

        RefineGains,

        /// <summary>
        /// 战斗获得经验值加成
        /// </summary>
        战斗经验值加成,

        /// <summary>
        /// 战斗获得暴击伤害加成 
        /// </summary>
        战斗暴击伤害加成,

        /// <summary>
        /// 战斗获得伤害加成 
        /// </summary>
        战斗伤害加成,

        /// <summary>
        /// 上场
        /// </summary>
        已上场,

        /// <summary>
        /// Its value is 31 plus its position after EnhanceAmount, so reordering the members between
        /// them changes it.
        /// </summary>
        RemakeGains,
        /// <summary>
        /// 炼制消耗中品灵石
        /// </summary>
        升级消耗中品灵石,

        /// <summary>
        /// 炼制消耗上品灵石
        /// </summary>
        升级消耗上品灵石,

        /// <summary>
        /// 商品图片
        /// </summary>
        图片名,

        /// <summary>
        /// 恢复时间
        /// </summary>
        限购信息,

        /// <summary>
        /// 浮层id
        /// </summary>
        Floor,

        /// <summary>
        /// 是否通关
        /// </summary>
        是否通关,

        /// <summary>
        /// 副本标题
        /// </summary>
        副本标题,

        /// <summary>
        /// 今日已挑战次数
        /// </summary>
        今日已挑战次数,

        /// <summary>
        /// 每日挑战次数上限
        /// </summary>
        每日挑战次数上限,

        /// <summary>
        /// 最高可以挑战层数
        /// </summary>
        最高层数,
        
        /// <summary>
        /// Each purchase-quantity flag is its own code, so a product can advertise any combination
        /// of 1, 10 and 100.
        /// </summary>
        商品支持购买1个,
        
        商品支持购买10个,
        
        商品支持购买100个,
        
        商品支持广告购买,

        货币名字,

        五行属性,
    }

    /// <summary>
    /// Slot values run from 0 for 未知 upward in declaration order. Append new slots at the end to
    /// keep the stored values stable.
    /// </summary>
    public enum ItemEquipmentType : byte
    {
        /// <summary>
        /// 未知
        /// </summary>
        未知,

        /// <summary>
        /// 武器
        /// </summary>
        武器,

        /// <summary>
        /// 头盔
        /// </summary>
        头盔,

        /// <summary>
        /// 内甲
        /// </summary>
        内甲,

        /// <summary>
        /// 外甲
        /// </summary>
        外甲,

        /// <summary>
        /// 左戒指
        /// </summary>
        左戒指,

        /// <summary>
        /// 右戒指
        /// </summary>
        右戒指,

        /// <summary>
        /// 左护手
        /// </summary>
        左护手,

        /// <summary>
        /// 右护手
        /// </summary>
        右护手,

        /// <summary>
        /// 裤子
        /// </summary>
        裤子,

        /// <summary>
        /// 鞋子
        /// </summary>
        鞋子
    }

    /// <summary>
    /// A separate slot list whose byte values overlap ItemEquipmentType, so a stored value means
    /// nothing without knowing which enum it belongs to.
    /// </summary>
    public enum LQItemEquipmentType : byte
    {
        /// <summary>
        /// 未知
        /// </summary>
        未知,

        /// <summary>
        /// 球衣
        /// </summary>
        球衣,

        /// <summary>
        /// 牙套
        /// </summary>
        牙套,

        /// <summary>
        /// 球裤
        /// </summary>
        球裤,

        /// <summary>
        /// 袜子
        /// </summary>
        球袜,

        /// <summary>
        /// 护踝
        /// </summary>
        护踝,

        /// <summary>
        /// 护肘
        /// </summary>
        护肘,

        /// <summary>
        /// 护指
        /// </summary>
        护指,

        /// <summary>
        /// 护腕
        /// </summary>
        护腕,

        /// <summary>
        /// 篮球
        /// </summary>
        篮球,

        /// <summary>
        /// 球鞋
        /// </summary>
        球鞋,
    }

    /// <summary>
    /// 灵宝类型
    /// </summary>
    public enum ItemFbType : byte
    {
        /// <summary>
        /// Starts at 31 and the next two follow as 32 and 33, keeping these kinds apart from the
        /// spell range at 21 and the mythic range at 41.
        /// </summary>
        后天灵宝 = 31,
        先天灵宝,
        先天至宝
    }

    /// <summary>
    /// 神话法宝类型
    /// </summary>
    public enum ItemShType : byte
    {
        /// <summary>
        /// Runs 41, 42, 43. Adding more than eight kinds to ItemFbType would reach into this range.
        /// </summary>
        大罗金仙 = 41,

        准圣,

        圣人,
    }

    /// <summary>
    /// 法术技能类型 单纯作为道具售卖
    /// </summary>
    public enum ItemSpellType : byte
    {
        /// <summary>
        /// 被动 is 21 and 主动 is 22.
        /// </summary>
        被动 = 21,
        主动,
    }

    /// <summary>
    /// 51 stays above the other item kind ranges, so one byte can identify the kind.
    /// </summary>
    public enum ItemPropType : byte
    {
        /// <summary>
        /// 大礼包
        /// </summary>
        大礼包 = 51,
    }

    /// <summary>
    /// Describes how a data list changed. Initialize covers a full load and the other three cover
    /// single-entry edits.
    /// </summary>
    public enum ModelOperationType
    {
        /// <summary>
        /// The default value, so an unset field of this type reads as Initialize.
        /// </summary>
        Initialize,
        Add,
        Remove,
        Update,
    }
}
