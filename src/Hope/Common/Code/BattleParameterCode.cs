namespace Hope.Common.Code
{
    /// <summary>
    /// Keys run 0 to 27 without gaps. BehaviorType is zero, the default for an unset key.
    /// AttackEffectBuList and AttackEffectIdList are separate keys, 18 and 19.
    /// </summary>
    public enum BattleParameterCode : byte
    {
        BehaviorType = 0,
        OwnerId = 1,
        Name = 2,
        ModelTypeId = 3,
        Hp = 4,
        HpMax = 5,
        Mp = 6,
        MpMax = 7,
        Message = 8,
        Duration = 9,
        Delay = 10,
        EffectId = 11,
        AoeCamp = 12,
        TargetId = 13,
        SkillId = 14,
        Buffs = 15,
        Star = 16,
        ShowType = 17,
        AttackEffectBuList = 18,
        AttackEffectIdList = 19,
        BottomEffectType = 20,
        Stage = 21,
        WeaponEffectType = 22,
        Title = 23,
        Level = 24,
        AoeTargetIdList = 25,
        ExplosionType = 26,
        BattleUnitIdToHpOffset = 27
    }
}
