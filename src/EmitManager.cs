using UnityEngine;

/// <summary>
/// 战斗飘字 (伤害、治疗、暴击、格挡、护盾数字)。
/// The numbers are art shown over the target: Emit shows nothing here.
/// </summary>
public class EmitManager
{
    /// <summary>
    /// 飘字类型。元素类型的值等于对应元素攻击属性的 AttrType 序号:
    /// PlayerAttrStrategy converts the (0-based) attack attribute id to EmitType directly.
    /// </summary>
    public enum EmitType
    {
        MonsterBlow = 0,    // 怪物受到的伤害
        PlaierBlow = 1,     // 主角受到的伤害
        Heal = 2,           // 治疗
        Crit = 3,           // 暴击
        Block = 4,          // 格挡
        Shield = 5,         // 护盾
        Fire = (int)AttrType.FirAtk,        // 火
        Ice = (int)AttrType.IceAtk,         // 冰
        Poison = (int)AttrType.PoiAtk,      // 毒
        Electric = (int)AttrType.EleAtk,    // 电
        Light = (int)AttrType.LigAtk,       // 光
        Dark = (int)AttrType.DarAtk,        // 暗
    }

    private static EmitManager m_inst;

    public static EmitManager inst
    {
        get
        {
            if (m_inst == null)
                m_inst = new EmitManager();
            return m_inst;
        }
    }

    public void Emit(Transform target, EmitType type, long value, bool critical = false)
    {
    }
}
