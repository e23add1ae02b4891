/*
 * Turns TowerInfo rows into single tower floor nodes. RefreshData classifies a floor by the last
 * digit of its level. The boss digit gives Boss; from EliteBegin on, a digit listed in EliteLevel
 * gives Elite; anything else gives Battle. It then assigns the node's tower map id. NextRoom takes
 * the next level number and, above 100, reuses rows 91–100 chosen by its last digit. The
 * constructor stores the newest instance in the static ins.
 */
using UnityEngine;
using CSV;
using CodeStage.AntiCheat.ObscuredTypes;

public class TowerMapGenerator
{
    public static TowerMapGenerator ins;  
    public TowerMapGenerator()
    {
        ins = this;
    }
    public CSV.TowerInfo.line ChapterData;
    public NodeData RefreshData(CSV.TowerInfo.line _curStepData)
    {
        ChapterData = _curStepData;
        NodeData _data;
        // Takes the one-character substring at the last position of the level text, its last
        // digit. Level 37 gives 7.
        if (StringTool.subToInt(ObscuredTool.toString(ChapterData.Level), ObscuredTool.toString(ChapterData.Level).Length - 1, 1) == CustomVars.Instance.TOWER_CONFIG.BossLevel)
        {
            _data = new NodeData(_curStepData.Name, NodeEnum.Boss, (int)_curStepData.Level);
        }
        else
        {
            _data = new NodeData(_curStepData.Name, NodeEnum.Battle, (int)_curStepData.Level);
            if (_curStepData.Level >= CustomVars.Instance.TOWER_CONFIG.EliteBegin)
            {
                // Stops at the first matching elite digit; if none matches, the node stays Battle.
                for (int i = 0; i < CustomVars.Instance.TOWER_CONFIG.EliteLevel.Count; i++)
                {
                    if (StringTool.subToInt(ObscuredTool.toString(ChapterData.Level), ObscuredTool.toString(ChapterData.Level).Length - 1, 1) == CustomVars.Instance.TOWER_CONFIG.EliteLevel[i])
                    {
                        _data = new NodeData(_curStepData.Name, NodeEnum.Elite, (int)_curStepData.Level);
                        break;
                    }
                    else
                    {
                        _data = new NodeData(_curStepData.Name, NodeEnum.Battle, (int)_curStepData.Level);
                    }
                }
            }
            else
            {
                _data = new NodeData(_curStepData.Name, NodeEnum.Battle, (int)_curStepData.Level);
            }
        }
        _data.AssignTowerMapId();
        return _data;
    }

    /// <summary>
    /// id is the current level and is raised by one first. 124 becomes 125, which reads row 95; 129
    /// becomes 130, which reads row 100; 50 becomes 51, which reads row 51. Level is then
    /// overwritten with the real number, so RefreshData classifies the actual floor.
    /// </summary>
    public NodeData NextRoom(int id)
    {
        id = id +1 ;
        CSV.TowerInfo.line ChapterData;
        int s = 1;
        if (id > 100)
       {
            
            if (id % 10 != 0) 
            {
                s= 90 + id % 10;
            }
            else
                s= 100;
            ChapterData = CSV.TowerInfo.getline(s);
            ChapterData.Level = id;
            return RefreshData(ChapterData);
        }
        else
        {
            ChapterData = CSV.TowerInfo.getline(id);
            ChapterData.Level = id;
            return RefreshData(ChapterData);
        }
    }
}
