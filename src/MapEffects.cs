/*
 * Switches groups of scene effect objects on or off to match the effects level in EffectsMgr.ins.
 * It applies the current level on Awake, reapplies it whenever setEfflevels is raised, and
 * unsubscribes on destroy. ALL keeps all three lists active, level_1 hides Level3, and level_2
 * hides Level3 and Level2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapEffects : MonoBehaviour
{
    //高级
    [Header("高级特效")]
    public List<Transform> Level3;
    //中级
    [Header("中级特效")]
    public List<Transform> Level2;
    //低级
    [Header("低级特效")]
    public List<Transform> Level1;

    private void Awake()
    {
        EffectsMgr.ins.setEfflevels += SetEff;
        SetEff(EffectsMgr.ins.m_AllEfflevel);
    }
    private void OnDestroy()
    {
        EffectsMgr.ins.setEfflevels -= SetEff;
    }
    void SetEff(EffectsMgr.AllEfflevel level)
    {
        // Unity's bool check on the component skips the work if this object is already destroyed
        // when the handler runs.
        if (this)
        {
            switch (level)
            {
                case EffectsMgr.AllEfflevel.ALL:
                    GameUtils.setActivest(Level3,true);
                    GameUtils.setActivest(Level2, true);
                    GameUtils.setActivest(Level1, true);
                    break;
                case EffectsMgr.AllEfflevel.level_1:
                    GameUtils.setActivest(Level3, false);
                    GameUtils.setActivest(Level2, true);
                    GameUtils.setActivest(Level1, true);
                    break;
                case EffectsMgr.AllEfflevel.level_2:
                    GameUtils.setActivest(Level3, false);
                    GameUtils.setActivest(Level2, false);
                    GameUtils.setActivest(Level1, true);
                    break;
            }
        }
         
    }




}
