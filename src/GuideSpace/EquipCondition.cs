/*
 * Condition about weapons, driven by a "type|weapon[|level|qv]" parameter. Type 1 waits until the
 * current weapon's Type equals the weapon value; it checks now, then re-checks on "ResetWpnEquip".
 * Type 2 waits for a "ResetWpnShow" event that carries the weapon value, with no check at start.
 * Type 3 compares the owned weapon's level with a target level: it checks now, then re-checks on
 * "RefreshWpnForge". Each listener unregisters itself before calling Over.
 */
using System;
using System.Collections.Generic;

namespace GuideSpace
{
    class EquipCondition : Condition
    {
        //  装备，获得，类型, 的武器
        int type;
        /// <summary>
        /// Used three ways: compared with the current weapon's Type, compared with the ResetWpnShow
        /// argument, and used as the key into OwnedWpns.
        /// </summary>
        int WeaponType;
        int wpnLevel;
        /// <summary>
        /// For type 3, 1 means the level must reach wpnLevel and 2 means it must be below it; any
        /// other value neither finishes nor listens.
        /// </summary>
        int LevelQv;
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, ":装备,获得,类型,的武器", m_parameter);
            List<string> ls = StringTool.toStringList(m_parameter,'|');
            type =StringTool.toInt(ls[0]);
            this.WeaponType = StringTool.toInt(ls[1]);
            if(type==1)
            {
                if(IsEquip())
                {
                    this.Over();
                }
                else
                {
                    vp_GlobalEvent<int>.Register("ResetWpnEquip", Equip);
                }
            }
            else if(type==2)
            {
                vp_GlobalEvent<int>.Register("ResetWpnShow", AddItem);
            }
            else if(type==3)
            {
                // These two fields are read only for type 3, so the parameter needs four fields
                // only in that case.
                wpnLevel = StringTool.toInt(ls[2]);
                LevelQv= StringTool.toInt(ls[3]);
                if (LevelQv == 1)
                {
                    // For example, "3|2|5|1" finishes once owned weapon 2 reaches level 5 or more.
                    if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns[WeaponType].Level >= wpnLevel)
                    {
                        Over();
                    }
                    else
                    {
                        vp_GlobalEvent.Register("RefreshWpnForge", Uplevel);
                    }
                }
                else if(LevelQv==2)
                {
                    if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns[WeaponType].Level < wpnLevel)
                    {
                        Over();
                    }
                    else
                    {
                        vp_GlobalEvent.Register("RefreshWpnForge", Uplevel);
                    }
                }
                
            }
            
        }
        /// <summary>
        /// Listeners are removed when their own check passes; Dispose removes any still registered
        /// (removing one that is not there does nothing).
        /// </summary>
        public override void Dispose()
        {
            if (type == 1) vp_GlobalEvent<int>.Unregister("ResetWpnEquip", Equip);
            else if (type == 2) vp_GlobalEvent<int>.Unregister("ResetWpnShow", AddItem);
            else if (type == 3) vp_GlobalEvent.Unregister("RefreshWpnForge", Uplevel);
        }
        /// <summary>
        /// The event argument is ignored; the current weapon is read again on each event.
        /// </summary>
        void Equip(int arg1)
        {
            if (IsEquip())
            {
                vp_GlobalEvent<int>.Unregister("ResetWpnEquip", Equip);
                this.Over();
            }
        }

        public void Uplevel()
        {
            // These tests must match the ones in Start for the same LevelQv, or the immediate
            // check and the event check would disagree.
            if (LevelQv == 1)
            {
                if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns[WeaponType].Level >= wpnLevel)
                {
                    vp_GlobalEvent.Unregister("RefreshWpnForge", Uplevel);
                    this.Over();
                }
            }
            else if (LevelQv == 2)
            {
                if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns[WeaponType].Level < wpnLevel)
                {
                    vp_GlobalEvent.Unregister("RefreshWpnForge", Uplevel);
                    this.Over();
                }
            }
        }
       
        public bool IsEquip()
        {
            debug.log(exId, "装备比对", Singleton<PlayerEquipMgr>.Instance.CurWpn.Type, WeaponType);
            if (Singleton<PlayerEquipMgr>.Instance.CurWpn.Type == WeaponType)
            {
                return true;
            }
                
            return false;
        }

        /// <summary>
        /// Unlike Equip, this handler uses the event argument, which must equal WeaponType.
        /// </summary>
        private void AddItem(int arg1)
        {
            if (WeaponType == arg1)
            {
                vp_GlobalEvent<int>.Unregister("ResetWpnShow", AddItem);
                this.Over();
            }
           
        }
    }
    
}
