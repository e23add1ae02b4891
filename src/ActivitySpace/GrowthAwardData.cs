/*
 * Holds the growth reward activity's three purchasable bags. Init creates each one from its own
 * id, with RMB as the cost type. Over always returns false, so this activity never reports itself
 * finished.
 */
namespace ActivitySpace
{
    public class GrowthAwardData : ActivityDataBase
    {
        public int Id;
        public CommodityBag m_onecommodityBag;                                                  //1元物品
        public CommodityBag m_threecommodityBag;                                                //3元物品
        public CommodityBag m_sixcommodityBag;                                                  //6元物品

        public GrowthAwardData()
        {

        }

        public override void Init()
        {
            // The bags exist only after Init runs; until then all three fields are null.
            m_onecommodityBag = CommodityBag.CreateCommodity(900401, AssetType.RMB);
            m_threecommodityBag = CommodityBag.CreateCommodity(900402, AssetType.RMB);
            m_sixcommodityBag = CommodityBag.CreateCommodity(900403, AssetType.RMB);
        }

        public override bool Over()
        {
            return false;
        }
    }
}
