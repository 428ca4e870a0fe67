namespace Hope.Common.Protocol
{
    /// <summary>
    /// 论坛商品
    /// </summary>
    public class ThreadShopItem
    {
        /// <summary>
        /// props is one raw string; price holds whole units only.
        /// </summary>
        public int id; //  ID
        public int thread_id; //  论坛ID
        public int price; //  价格
        public string props; //  道具
    }
}
