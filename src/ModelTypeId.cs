/// <summary>
/// Short-backed model type ids 0 and 2 to 18; 1 is unassigned and casts to an unnamed value.
/// </summary>
public enum ModelTypeId : short
{
    默认人族 = 0,
    人族 = 2,
    丧尸 = 3,
    虫族 = 4,
    修仙者 = 5,
    BOSS1 = 6,
    BOSS2 = 7,
    BOSS3 = 8,
    BOSS4 = 9,
    BOSS5 = 10,
    小怪1 = 11,
    小怪2 = 12,
    小怪3 = 13,
    小怪4 = 14,
    小怪5 = 15,
    小怪6 = 16,
    小怪7 = 17,
    小怪8 = 18
}
