/*
 * Shared base for traps: holds trigger, depth and camp settings and offers the checks subclasses
 * run on each collision (camp mask, feet layer, depth band), plus overridable Destroy and Trigger.
 */
using UnityEngine;

public class TrapBase : MonoBehaviour, ITrap
{
    [Tooltip("是否依靠触发器，如果依赖(true)本身不能触发")]
    [SerializeField]
    public bool dependTrigger = false;

    protected bool isRun;

    public bool keepOnTrigger;

    public float upDepth;
    public float downDepth;

    private bool isDestroy;

    [SerializeField]
    public bool isJump = false;
    
    
    [SerializeField]
    [BitMask(typeof(CampType))] 
    public CampType targatType=CampType.PLAYER|CampType.FRIENDLYARMY;
    

    public virtual void Destroy()
    {
        // isDestroy makes repeated calls destroy the object only once.
        if (!isDestroy)
        {
            Destroy(gameObject);
        }

        isDestroy = true;
    }

    public virtual bool IsRoleTarget(Role role)
    {
        // A role passes when its camp shares any flag with targatType.
        if (role == null || (targatType&role.roleCamp)==0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 是否在确定的层级
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public virtual bool CheckJumpLayer(GameObject go)
    {
        // Grounded traps (isJump false) accept only RoleFeetLayer and jump traps only
        // RoleJumpFeetLayer; any other layer fails.
        if (!isJump && go.layer == LayersMgr.RoleFeetLayer)
        {
            return true;
        }

        if (isJump && go.layer == LayersMgr.RoleJumpFeetLayer)
        {
            return true;
        }

        return false;
    }

    public virtual bool CheckDepth(Transform target)
    {
        return UnityExtend.CheckDepth(transform, target.transform,upDepth,downDepth, Vector2.zero);
    }

    public virtual void Trigger()
    {

    }
}
