/*
 * Dragon boat activity data whose Init does nothing and whose Over always returns false.
 */
using UnityEngine;

namespace ActivitySpace
{
    public class DragonBoatData : ActivityDataBase
    {
        public DragonBoatData()
        {
            
            
        }
        public override void Init()
        {
        }

        public override bool Over()
        {
            return false;
        }
    }
}
