/*
 * Abstract attribute factory base; its two properties cast this to the player or monster factory,
 * giving null on mismatch.
 */
using UnityEngine;
using Util;



public abstract class AttrFactory  
{
    protected AttrFactory()
    {

    }

    public PlayerAttrFactory m_PlayeAttrFactory { get { return this as PlayerAttrFactory; } }
    public MonsterAttrFactory m_MonsterAttrFactory { get { return this as MonsterAttrFactory; } }
}
