/*
 * Data for the first-charge activity: an RMB commodity bag built from Id on first access, and an
 * end check that reads the saved first-charge prize flag.
 */
using BayatGames.SaveGamePro;

namespace ActivitySpace
{
    public class FirstCharageData : ActivityDataBase
    {
        //付费信息

        public int Id = 900200;
        public FirstCharageData()
        {
        }



        CommodityBag commodity;
        /// <summary>
        /// Built once and cached, so changing Id after the first read does not rebuild the bag.
        /// </summary>
        public CommodityBag m_commodity
        {
            get
            {
                if (commodity == null)
                {
                    commodity = CommodityBag.CreateCommodity(Id, AssetType.RMB);
                }
                return commodity;
            }
        }

        public override void Init()
        {
            
        }

        public void Get()
        {
          
        }

        public override bool Over()
        {
            OnepaySave m_Save = OnepaySave.Loads();
            return m_Save.isOnepayPrize;
        }

       
    }
}
