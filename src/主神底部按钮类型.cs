/// <summary>
/// Byte-backed button type codes 0 to 2; zero is the default.
/// </summary>
public enum 主神底部按钮类型 : byte
{
    首页 = 0,
    属性 = 1,
    战斗 = 2
}
