/*
 * Fudai activity data: Init creates three commodity bags priced in diamonds from fixed ids, and
 * Over always returns false, so the activity never reports finished.
 */
using UnityEngine;

namespace ActivitySpace{
    public class FudaiData : ActivityDataBase {

        public CommodityBag m_materialcommodityBag;
        public CommodityBag m_equipcommodityBag;
        public CommodityBag m_spiritcommodityBag;
        int Id;

        public FudaiData()
        {
            
        }

        public override void Init()
        {
           
            m_materialcommodityBag = CommodityBag.CreateCommodity(900310,AssetType.DIAMOND);
            m_equipcommodityBag =CommodityBag.CreateCommodity(900320,AssetType.DIAMOND);
            m_spiritcommodityBag = CommodityBag.CreateCommodity(900330,AssetType.DIAMOND);
        }

        public override bool Over()
        {
            return false;
        }
    }
}
