/*
 * Places Num releases of a named object across the scene's avatar area. OnEnter picks all
 * positions up front with MathTool.toRandomInPos, then registers a Timer.Instance callback with
 * IntervalTime and the position count. Each run of that callback releases the next position
 * through GameUtils.DoReleases, and OverEvent is sent after the last one. A run counter shared by
 * OnEnter and OnExit makes callbacks left over from an earlier state entry do nothing.
 */
using UnityEngine;
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using DG.Tweening;


[ActionCategory("MyAction/Avatar")]
public class AvatarAreaRelease : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;

    BoxCollider2D Area;
    public FsmInt Num;

    public FsmFloat MiniDistance;
    /// <summary>
    /// 释放物体的名字
    /// </summary>
    public FsmString ReleaseObjName;
    /// <summary>
    /// 释放间隔
    /// </summary>
    public FsmFloat IntervalTime;
    [RequiredField]
    public FsmEvent OverEvent;

    GameObject go;
    int runId;
    public override void OnEnter()
    {
        base.OnEnter();
        go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("AvatarAreaRelease 参数错误");
            return;
        }
        float distance = MiniDistance.Value;
        Area = GameUtils.Scene.AvatarArea;
        if (Area == null)
        {
            Finish();
            return;
        }
        var PosList = MathTool.toRandomInPos(Area, distance,Num.Value);
        int cid = 0;
        // Each entry gets a new run id, and OnExit bumps it too, so leftover callbacks from a
        // previous timer see a mismatch and return.
        int run = ++runId;
        Timer.Instance.Add(IntervalTime.Value, PosList.Count, () =>
        {
            if (run != runId)
            {
                return;
            }
            // Releases happen only while the cached Avatar still exists; if it is gone, cid stops
            // advancing and OverEvent is never reached.
            if (avatar)
            {
                Vector3 pos = PosList[cid];
                // Every fifth release (cid 0, 5, 10, ...) lands near the hero instead, offset on
                // each axis by Random.Range(-2,2); with int arguments that yields -2 to 1.
                if(cid%5 == 0 && GameUtils.Hero != null)
                {
                    pos = GameUtils.Hero.transform.position;
                    pos.x += UnityEngine.Random.Range(-2,2);
                    pos.y += UnityEngine.Random.Range(-2,2);
                }
                GameUtils.DoReleases(avatar, ReleaseObjName.Value, pos);
                cid++;
                if (cid == PosList.Count)
                {
                    if (OverEvent != null)
                    {
                        Fsm.Event(OverEvent);
                    }
                }
            }
        });
    }
    public override void OnExit()
    {
        runId++;
        base.OnExit();
    }
}
