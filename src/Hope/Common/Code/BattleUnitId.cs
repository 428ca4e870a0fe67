namespace Hope.Common.Code
{
    /// <summary>
    /// A battle slot: camp, row and order (packed on the wire as camp*100 + row*10 + order). Preset
    /// names read camp (R/B), row (F/B), order.
    /// </summary>
    public struct BattleUnitId
    {
        public static readonly BattleUnitId B_F_1 = new BattleUnitId(BattleCamp.蓝方, BattleRow.前排, BattleUnitOrder.Order1);
        public static readonly BattleUnitId B_B_1 = new BattleUnitId(BattleCamp.蓝方, BattleRow.后排, BattleUnitOrder.Order1);
        public static readonly BattleUnitId B_B_2 = new BattleUnitId(BattleCamp.蓝方, BattleRow.后排, BattleUnitOrder.Order2);
        public static readonly BattleUnitId B_B_3 = new BattleUnitId(BattleCamp.蓝方, BattleRow.后排, BattleUnitOrder.Order3);
        public static readonly BattleUnitId B_B_4 = new BattleUnitId(BattleCamp.蓝方, BattleRow.后排, BattleUnitOrder.Order4);
        public static readonly BattleUnitId B_B_5 = new BattleUnitId(BattleCamp.蓝方, BattleRow.后排, BattleUnitOrder.Order5);
        public static readonly BattleUnitId R_B_3 = new BattleUnitId(BattleCamp.红方, BattleRow.后排, BattleUnitOrder.Order3);

        public BattleCamp Camp { get; }
        public BattleRow Row { get; }
        public BattleUnitOrder Order { get; }

        public BattleUnitId(BattleCamp camp, BattleRow row, BattleUnitOrder order)
        {
            Camp = camp;
            Row = row;
            Order = order;
        }

        /// <summary>
        /// A unit's camp is red or blue, its row front or back, its order 1 to 5; default is not valid.
        /// </summary>
        public bool IsValid()
        {
            return (Camp == BattleCamp.红方 || Camp == BattleCamp.蓝方) && (Row == BattleRow.前排 || Row == BattleRow.后排)
                   && Order >= BattleUnitOrder.Order1 && Order <= BattleUnitOrder.Order5;
        }

        public static bool operator ==(BattleUnitId a, BattleUnitId b)
        {
            return a.Camp == b.Camp && a.Row == b.Row && a.Order == b.Order;
        }

        public static bool operator !=(BattleUnitId a, BattleUnitId b)
        {
            return !(a == b);
        }
    }
}
