namespace Hope.Common.Code
{
    /// <summary>
    /// The five elements in the order of 修真_灵根_初始化's keys 1 to 5.
    /// </summary>
    public enum 五行属性 : byte { 金属性 = 1, 木属性 = 2, 水属性 = 3, 火属性 = 4, 土属性 = 5 }
}
