/*
 * The drop is quality-based materials. It also saves the chest under its map cell, records a
 * statistic and grants the hero experience.
 */
using UnityEngine;

public class MapChest : Chest
{
    protected override void DoDrop()
    {
        Singleton<LevelDrop>.Instance.BoxDropMaterials(m_data.Qua, transform.position, transform.position + DropOffset);
        // 存储数据
        Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.Chest, m_data.X, m_data.Y, m_data);
        // 统计
        Singleton<StatisticsMgr>.Instance.AddData(new StatisticsChest(m_data.Qua));
        // 经验奖励
        var d = GameUtils.GetModule<RoomManager>().CurChapterData;
        var dis = GameUtils.GetModule<RoomManager>().RoomDistance;
        // Experience = expBaseChest × (1 + expProChest × expQuaChest[Qua-1]); for example, 10, 0.5
        // and an entry of 2 give 20.
        var bexp = d.expBaseChest * (1 + d.expProChest * d.expQuaChest[(int)m_data.Qua - 1]);
        GameUtils.Hero.AddExp(bexp);
    }
}
