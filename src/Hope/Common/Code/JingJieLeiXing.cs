namespace Hope.Common.Code
{
    /// <summary>
    /// Realms shown for a level (level 1 is 炼气); a level past the last shows as its number.
    /// </summary>
    public enum 境界类型 { 炼气 = 1, 筑基, 金丹, 元婴, 化神, 炼虚, 合体, 大乘, 渡劫 }
}
