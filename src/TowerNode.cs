/*
 * Holds a tower room's map id, room type and cleared flag.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class TowerNode
{
    public string MapId;
    public bool IsSuccess ;
    public NodeEnum NodeType;

    public TowerNode(string id, NodeEnum type)
    {
        MapId = id;
        NodeType = type;
    }

}
