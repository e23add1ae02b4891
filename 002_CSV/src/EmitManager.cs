using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗飘字 (伤害、治疗、暴击、格挡、护盾数字)。
/// The numbers are art shown over the target; here each Emit is kept as a record (latest last, at
/// most MaxRecords) so what was shown can be read back.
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

    /// <summary>
    /// 一次飘字
    /// </summary>
    public struct EmitRecord
    {
        public Transform target;
        public EmitType type;
        public long value;
        public bool critical;
    }

    public const int MaxRecords = 100;

    private static EmitManager m_inst;

    static EmitManager()
    {
        EngineLoop.OnReset += () => m_inst = null;
    }

    public static EmitManager inst
    {
        get
        {
            if (m_inst == null)
                m_inst = new EmitManager();
            return m_inst;
        }
    }

    private readonly List<EmitRecord> m_records = new List<EmitRecord>();

    /// <summary>
    /// 已显示的飘字, 最新的在最后
    /// </summary>
    public List<EmitRecord> Records
    {
        get { return m_records; }
    }

    public void Emit(Transform target, EmitType type, long value, bool critical = false)
    {
        if (m_records.Count >= MaxRecords)
            m_records.RemoveAt(0);

        EmitRecord record;
        record.target = target;
        record.type = type;
        record.value = value;
        record.critical = critical;
        m_records.Add(record);
    }
}
