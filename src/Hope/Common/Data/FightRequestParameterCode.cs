namespace Hope.Common.Data
{
    /// <summary>
    /// Keys of the fight event, as BattleManager reads them by number; each event kind uses its own
    /// keys, so kinds share values.
    /// </summary>
    public enum FightRequestParameterCode : byte
    {
        EventCode = 0,
        Round = 1, BattleUnits = 1, BattleVideo = 1,
        RoundStage = 2,
        Camp = 3,
        RedUnits = 6,
        BlueUnits = 7,
        SupportAutoBattle = 8,
        自动战斗 = 9,
        SaveBattleVideo = 10,
        BattleName = 11,
    }

    /// <summary>
    /// Sent cast to OperationCode, so the value is OperationCode.SetBattleVideoDone.
    /// </summary>
    public enum RequestTypeCode : byte { 前置层反馈战斗录像已播放完成 = 43 }
}
