/*
 * Attribute factory for minions that keeps the given builder and runs an Init with an empty body.
 */
using UnityEngine;
using Util;
public class MinionAttrFactory : AttrFactory 
{
 
    MinionAttrBuilder minionAttrBuilder;
    public MinionAttrFactory(MinionAttrBuilder minionAttrBuilder)
    {
        this.minionAttrBuilder = minionAttrBuilder;
        Init();
    }

    public void Init()
    {
    }

  

}
