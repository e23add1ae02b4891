/*
 * Attribute container for level bonuses, starting with empty base and current sets.
 */
using UnityEngine;

public class LevelAddAttr : BaseAttr
{
    public LevelAddAttr()
    {
        m_BaseAttr = new Attr();
        m_CurAttr = new Attr();
    }
}
