/// <summary>
/// Keys for 洪荒装备视图, used uncast as byte keys; the values are the keys its twin views read.
/// </summary>
public static class CustomParameterCode
{
    public const byte Id = 0, OriginalIndex = 1, List = 1, WarehouseId = 2, CurrentPageNumber = 2, MaxPageNumber = 3, Name = 3, Level = 4, Quality = 7, IsLock = 13, HHEquipmentType = 14;
}
