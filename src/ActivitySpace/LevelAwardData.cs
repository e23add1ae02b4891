/*
 * Level reward activity data: four level-gift bags are built from fixed ids with RMB as the cost
 * type, and completion is read from the saved GradebagSave flags. Init does nothing, so each bag
 * is created by the first read of its property and then cached in the private field behind it.
 * Over reports true once all four gifts are recorded as claimed.
 */
namespace ActivitySpace
{
    public class LevelAwardData : ActivityDataBase
    {
        private CommodityBag fivecommodity;                                                  //5级礼包
        private CommodityBag tencommodity;                                                   //10级礼包
        private CommodityBag fifteencommodity;                                               //15级礼包
        private CommodityBag twentycommodity;                                                //20级礼包
        public int Id;
        public LevelAwardData()
        {

        }
        /// <summary>
        /// Lazy getter: the first read creates and stores the bag, and later reads return that same
        /// instance, so every caller, GradebagUI included, shares one object.
        /// </summary>
        public CommodityBag m_fivecommodity
        {
            get
            {
                if (fivecommodity == null)
                {
                    fivecommodity = CommodityBag.CreateCommodity(900501, AssetType.RMB);
                    return fivecommodity;
                }
                return fivecommodity;
            }
        }
        public CommodityBag m_tencommodity
        {
            get
            {
                if (tencommodity == null)
                {
                    tencommodity = CommodityBag.CreateCommodity(900502, AssetType.RMB);
                    return tencommodity;
                }
                return tencommodity;
            }
        }
        public CommodityBag m_fifteencommodity
        {
            get
            {
                if (fifteencommodity == null)
                {
                    fifteencommodity = CommodityBag.CreateCommodity(900503, AssetType.RMB);
                    return fifteencommodity;
                }
                return fifteencommodity;
            }
        }
        public CommodityBag m_twentycommodity
        {
            get
            {
                if (twentycommodity == null)
                {
                    twentycommodity = CommodityBag.CreateCommodity(900504, AssetType.RMB);
                    return twentycommodity;
                }
                return twentycommodity;
            }
        }
        public override void Init()
        {

        }

        public override bool Over()
        {
            // Loads is called once per flag, and all four must be true, so a single unclaimed gift
            // keeps the activity open.
            if (GradebagSave.Loads().isFive && GradebagSave.Loads().isTen && GradebagSave.Loads().isFifteen && GradebagSave.Loads().isTwenty)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
