/*
 * Byte-backed keys naming each stored player attribute, numbered 1 to 38 with no gaps or repeats,
 * so a new key should take 39. Value 0 is unassigned, so a default value matches no key.
 */
namespace Hope.Common.Code
{
    public enum PlayerEntityCode: byte
    {
        UserId = 1, //玩家登录的账号ID
        PlayerId = 2,
        
        Name = 3,
        CharacterType = 4,
        Level = 5,
        Exp = 6,
        ExpMax = 7,
        MapId = 8,
        X =9,
        Y = 10, 
        
        Gains = 11,
        Spells = 12,
        Attribute = 13,
        EquipmentGroup = 14,
        
        CreatedAt = 15,
        UpdatedAt = 16,
        
        FactionName = 17,
        Charm = 18,

        TotalCost = 19,
        PlayerPower = 20, //个人战力
        
        Online = 21,
        
        TotalPower = 22, //总战力
        
        Title = 23, //角色当前称谓
        
        Country = 24, //国家

        UniqueId = 25, //服务器代理网关的唯一ID标志，用于私聊发送跨服消息

        RandomSpells = 26,

        UnSavedRefineGains = 27,

        ActiveRandomSpellNumber = 28, //当前使用的方案号

        /// <summary>
        /// The unsuffixed RandomSpells and UnSavedRefineGains pair sits at 26 and 27, scheme 2 at
        /// 29 and 30, and scheme 3 at 32 and 33, so the pairs are not adjacent.
        /// </summary>
        RandomSpells2 = 29, //方案2
        UnSavedRefineGains2 = 30, //方案2
        
        Stage = 31, //通天塔当前层级
        
        RandomSpells3 = 32, //方案3
        UnSavedRefineGains3 = 33, //方案3

        PveGains = 34, //记录副本期间的各类总加成

        ModelId = 35, //玩家立绘Id

        ServerId = 36, //玩家所在区服Id
        ServerName = 37, //玩家所在服务器名
        
        JingJie = 38, //境界
    }
    
   
}
