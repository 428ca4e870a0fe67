/*
 * Byte-backed codes 1 through 20, one per numbered member; no member has value 0, so a
 * default-initialized PublishType matches none of them.
 */
namespace Hope.Common.Code
{
    public enum PublishType: byte
    {
        赏金三国1 = 1,
        赏金三国2 = 2,
        赏金三国3 = 3,
        赏金三国4 = 4,
        赏金三国5 = 5,
        赏金三国6 = 6,
        赏金三国7 = 7,
        赏金三国8 = 8,
        赏金三国9 = 9,
        赏金三国10 = 10,
        赏金三国11 = 11,
        赏金三国12 = 12,
        赏金三国13 = 13,
        赏金三国14 = 14,
        赏金三国15 = 15,
        赏金三国16 = 16,
        赏金三国17 = 17,
        赏金三国18 = 18,
        赏金三国19 = 19,
        赏金三国20 = 20
    }
    
}
