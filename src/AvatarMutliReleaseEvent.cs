/*
 * OnEnter subscribes to the owner's Avatar once it is cached, and OnExit unsubscribes. OnEvent
 * walks the releases array, loads one object per entry and configures it through the FSM named by
 * fsmName. SingleRelease carries the per-object settings, and MultipleRelease wraps an array of
 * them.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

/// <summary>
/// On the release event, spawns one object per SingleRelease entry. Each entry's FSM receives its
/// start position, end offset, direction, ground height and owner before "DoMultiRelease" is sent.
/// </summary>
[ActionCategory("MyAction/Avatar")]
public class AvatarMultiReleaseEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    [Tooltip("Game Object to play the SkeletonAnimation on.")]
    public FsmOwnerDefault self;

    [RequiredField]
    public FsmString releaseObjName;

    public SingleRelease[] releases;

    [ObjectType(typeof(BattleObject))]
    public FsmObject battleObj;

    [ObjectType(typeof(FaceDirection))]
    public FsmEnum direction;

    /// <summary>
    /// Defaults to "release". It is compared by Value, so one action can listen for a differently
    /// named event.
    /// </summary>
    public FsmString eventName = "release";

    public FsmString fsmName;

    public override void OnEnter()
    {
        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(self);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("AvatarMultiReleaseEvent 参数错误");
            return;
        }
        if (avatar == null )
        {
            Finish();
            return;
        }
        avatar.onEvent += OnEvent;
    }

    public override void OnExit()
    {
        base.OnExit();
        avatar.onEvent -= OnEvent;
    }

    private void OnEvent(Avatar.Event evt)
    {
        if (evt.name == eventName.Value)
        {
            for (int i = 0; i < releases.Length; i++)
            {
                // useGeneralObj picks the shared releaseObjName. Otherwise the entry's own prefab
                // name is used.
                var realName =  releases[i].useGeneralObj ?  releaseObjName.Value : releases[i].selfObjName;
                // The load position is Vector3.zero. The real start point reaches the object
                // afterwards through the initPos FSM variable.
                GameObject obj = ObjLoadManager.LoadObj(realName, Vector3.zero, GameUtils.Scene.transform, "releaseobjs", PoolType.Null);
                // A failed load skips only this entry, and the remaining entries are still
                // spawned.
                if (obj == null) {
                    debug.log("释放物为空");
                    continue;
                }
                // Objects without the named FSM are loaded but receive no setup.
                PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject (obj, this.fsmName.Value);
                if (fsm != null)
                {
                    Vector3 initPos;
                    initPos = new Vector3();
                    // Facing left mirrors the X offset. An offset of (1, 2, 0) becomes (-1, 2, 0).
                    if (direction.Value.ToString() == FaceDirection.LEFT.ToString())
                    {
                        initPos = new Vector3(-releases[i].initOffset.x, releases[i].initOffset.y, releases[i].initOffset.z);
                    }
                    else
                    {
                        initPos = releases[i].initOffset;
                    }
                    
                    //优先找role的，如果没有按绑定的参数说明主角释放的也要考虑处理。
                    BattleObject _battleObj = this.avatar.role.battleObj;
                    if (!_battleObj)
                    {
                        _battleObj = (this.battleObj.Value) as BattleObject;
                    }
                    // Offsets are relative to the owner's position at event time. With the owner
                    // at (5, 0, 0), facing LEFT and initOffset (1, 2, 0), initPos is (4, 2, 0).
                    Vector3 Pos = this.Owner.transform.position + initPos;
                    GameUtils.SetFsmVariable<Vector3>(fsm.Fsm, "initPos", Pos);
                    // endOffset is passed as set, without the left-facing mirror applied to
                    // initOffset. The direction variable goes alongside it.
                    GameUtils.SetFsmVariable<Vector3>(fsm.Fsm, "endPosOffest", releases[i].endOffset);
                    fsm.Fsm.GetFsmEnum("direction").Value = direction.Value;
                    // The owner's current Y is passed as the ground line.
                    GameUtils.SetFsmVariable<float>(fsm.Fsm, "groundY", this.Owner.transform.position.y);
                    fsm.Fsm.GetFsmObject("battleObj").Value = _battleObj;
                    // All variables are written before DoMultiRelease is sent, so the receiving
                    // state can read them when it starts.
                    GameUtils.SendFsmEvent(fsm.Fsm, "DoMultiRelease");
                }
            }
        }
    }
}

/// <summary>
/// Settings for one released object: which name to load, its start offset from the owner, and an
/// end offset passed through to the spawned FSM.
/// </summary>
[System.Serializable]
public class SingleRelease
{
    /// <summary>
    /// When true, selfObjName is ignored and the action's releaseObjName is loaded instead.
    /// </summary>
    public bool useGeneralObj;
    public string selfObjName;
    /// <summary>
    /// X is negated when the release faces LEFT.
    /// </summary>
    public Vector3 initOffset;
    public Vector3 endOffset;
}
[System.Serializable]
public class MultipleRelease
{
    public SingleRelease[] singleObjs;
}
