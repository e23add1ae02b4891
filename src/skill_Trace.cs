/*
 * TriggerRelease is the base for objects that receive a position, facing, ground height and owner
 * and then run DoRelease. On release, skill_Trace gathers up to Num enemies within Scope of the
 * owner. On a fixed timer it then spawns one projectile prefab per tick at the next enemy in turn,
 * configuring it through the prefab's "main" PlayMaker FSM. Static fields allow one active trace:
 * a new release cancels the previous timer and returns the previous trace object to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerRelease : MonoBehaviour
{
    public Vector3 initPos;
    public FaceDirection direction;
    public float groundY;
    public BattleObject battleObj;
    public virtual void DoRelease()
    {

    }
}


public class skill_Trace : TriggerRelease {
    [Header(" ")]
    public int Num; //数量
    public float Scope; //范围
    public Vector3 offectPos; //偏移
    /// <summary>
    /// Minimum tick interval in seconds, also added onto any interval set through SetTime.
    /// </summary>
    const float baseTime=0.06f;
    List<Monster> EnemyList;
    int curNum = 0;

    private static bool isInCreate=false;
    public static object tp;
    public static GameObject curTrace;
    int No=0;//索引
    public float intervalTime = 0.3f;
    public string ArrowName = "skill_TraceBall";
    public void SetNum(int _num)
    {
        debug.log("设置数量: "+ _num);
        Num = _num;
    }
    /// <summary>
    /// The interval is the given time plus the base, so SetTime(0.2f) gives 0.26 seconds.
    /// </summary>
    public void SetTime(float time)
    {
        intervalTime = time+ baseTime;
    }
    public override void DoRelease()
    {
        // isInCreate, tp and curTrace are static, so they describe the one active trace shared by
        // all instances.
        if (isInCreate)
        {
            Timer.Instance.RemoveFixed(tp);
            if (curTrace)
            {
                ObjLoadManager.DestroyObj(curTrace, PoolType.Prefab);
            }
        }
        curTrace = this.gameObject;
        isInCreate = true;
        curNum = 0;
        transform.position = initPos;

        // The target list is fixed at release, so enemies that appear later are never aimed at.
        EnemyList = GameUtils.EnemyList(battleObj.role, Scope, Num);
        if (intervalTime<=0)
        {
            intervalTime = baseTime;
        }
        // Each tick increments curNum and tries one shot. A tick that finds curNum already at Num
        // clears isInCreate and returns this object to the pool.
        tp= Timer.Instance.AddFixed(intervalTime, Num, () => {
            if (curNum >= Num)
            {
                isInCreate = false;
                ObjLoadManager.DestroyObj(this.gameObject, PoolType.Prefab);
                return;
            }
            curNum++;
            Create();
        });
    }






    private BattleObject GetEnem()
    {
        if(EnemyList.Count==0)
        {
            return null;
        }
        // No steps round-robin through the list, so three enemies are targeted 0, 1, 2, 0 and so
        // on. A dead enemy still advances No but yields null, so that tick spawns nothing.
        Monster m= EnemyList[No % EnemyList.Count];
        if (m.m_AttrStrategy.IsDie())
        {
            No++;
            return null;
        }
        if(m)
        {
            No++;
        }else
        {
            // When the entry is a destroyed Unity object, up to Count further entries are scanned
            // for one that still exists.
            for (int i=0;i< EnemyList.Count;i++)
            {
                No++;
                m = EnemyList[No % EnemyList.Count];
                if (m)
                {
                    break;
                }
            }
            if (m)
            {
                No++;
            }
            else
            {
                return null;
            }
        }
        var b= m.battleObj;
        return b;

    }
    public void Create()
    {

        BattleObject ene = GetEnem();
       
        // Without a target no projectile is made, yet the tick has already counted toward Num.
        if(!ene)
        {
            return;
        }
        GameObject bullet = ObjLoadManager.LoadObj(ArrowName, transform.position, GameUtils.Scene.transform, "releaseobjs");
        PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(bullet, "main");
        Vector3 vv = new Vector3();
        
        // The offset is mirrored on x when facing left, so the shot starts on the same side
        // relative to the facing.
        if (battleObj.role.avatar.faceDirection == FaceDirection.LEFT)
        {
            vv = new Vector3(-offectPos.x, offectPos.y,offectPos.z);
        }
        else
        {
            vv = offectPos;
        }
        
        if (fsm != null)
        {
            var pos = transform.position + vv;
            
            // The variables are written before the DoRelease event is sent, so the FSM has them
            // when it runs.
            fsm.Fsm.GetFsmVector3("initPos").Value = pos;
            fsm.Fsm.GetFsmEnum("direction").Value = battleObj.role.avatar.faceDirection;
            // The ground height is the owner's avatar y at the moment of firing.
            fsm.Fsm.GetFsmFloat("groundY").Value = battleObj.role.avatar.transform.position.y;
            fsm.Fsm.GetFsmObject("mybattleObj").Value = battleObj;
            fsm.Fsm.GetFsmObject("EnemybattleObj").Value = ene;
            fsm.SendEvent("DoRelease");
        }
    }
}
