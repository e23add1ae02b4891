using UnityEngine;

public partial class MapGenerator
{
    /// <summary>
    /// 初始化左/右分区: 分区坐标从 0x0 开始 (右分区之后再整体右移 m_halfX)。
    /// 随机一个起点 (Init 节点), 从起点分别向左、向右边界扩散 (Expand), 每个方向随机向上或向下。
    /// Both walks stop at the part's room count (roomNumber[0] for the left part, [1] for the
    /// right); InitFill then fills the rest from the nodes added here.
    /// </summary>
    void InitMapPart(ref MapPart _part, bool _leftPart)
    {
        int countLimit = _leftPart ? m_leftNum : m_rightNum;
        _part = new MapPart(m_halfX, m_mgr.ExpandY, countLimit, _leftPart);

        int startX = Random.Range(0, m_halfX);
        int startY = Random.Range(0, m_mgr.ExpandY);
        _part.AddData(startX, startY, MapNodeType.Init);

        Expand(ref _part, startX, startY, true, Random.Range(0, 100) >= 50);
        Expand(ref _part, startX, startY, false, Random.Range(0, 100) >= 50);
    }
}
