/*
 * Loads each loadObjNames asset from assetBundleName under the scene root, places it, and hands
 * spawnData and direction to its "main" FSM; afterwards it copies the readProp attributes of
 * spawnData into the matching prop variables. Loading runs on enter, or with needRelease on the
 * releaseAvatar's named event. OnEnter, OnEvent and OnExit share m_avatar so the handler added on
 * enter can be removed on exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class GameObjectABLoadSync : FsmStateAction
{
    public FsmOwnerDefault releaseAvatar;
    public bool needRelease;
    public bool useWorldPos;
    public FsmString eventName;
    public FsmString[] loadObjNames;
    public FsmString assetBundleName;
    public FsmVector3[] pos;
    public FsmGameObject[] loadPointObj;
    public Transform parent;
    [CheckForComponent(typeof(BattleObject))]
    public FsmObject spawnData;
    public FsmFloat[] prop;
    [ObjectType(typeof(FaceDirection))]
    public FsmEnum direction;

    [ObjectType(typeof(AttrType))]
    public AttrType[] readProp;

    private Avatar m_avatar;

    public override void OnEnter()
    {
        // With needRelease, loading waits for the avatar event named eventName and the action
        // finishes then; the handler is removed when the state exits.
        if (needRelease)
        {
            var go = Fsm.GetOwnerDefaultTarget(releaseAvatar);
            if (go != null)
            {
                m_avatar = go.GetComponent<Avatar>();
            }

            // When needRelease is set but no Avatar is found, execution falls through to Finish
            // and nothing is loaded.
            if (m_avatar != null)
            {
                m_avatar.onEvent += OnEvent;
                return;
            }
        }
        else
        {
            DoLoad();
        }
        Finish();
    }

    private void DoLoad()
    {
        for (int i = 0; i < loadObjNames.Length; i++)
        {
            var go = ObjLoadManager.LoadObj(loadObjNames[i].Value, Vector3.zero, GameUtils.Scene.transform , assetBundleName.Value, PoolType.Null);
            if (go != null)
            {
                if (parent != null)
                {
                    // SetParent keeps the world position, so the positions set below are world
                    // positions whatever the parent.
                    go.transform.SetParent(parent);
                }

                // Position order per index: pos[i] when set, else loadPointObj[i]'s object, else
                // the owner; if neither array reaches index i, or pos[i] is unset and loadPointObj
                // is shorter, the object keeps the position it was loaded with.
                if (pos.Length > i)
                {
                    if (!pos[i].IsNone)
                    {
                        go.transform.position = pos[i].Value;
                    }
                    else if (loadPointObj.Length > i)
                    {
                        if (loadPointObj[i] != null && loadPointObj[i].Value != null)
                        {
                            go.transform.position = loadPointObj[i].Value.transform.position;
                        }
                        else
                        {
                            go.transform.position = Owner.transform.position;
                        }
                    }
                }
                else if (loadPointObj.Length > i)
                {
                    if (loadPointObj[i] != null && loadPointObj[i].Value != null)
                    {
                        go.transform.position = loadPointObj[i].Value.transform.position;
                    }
                    else
                    {
                        go.transform.position = Owner.transform.position;
                    }
                }

                var fsm = PlayMakerFSM.FindFsmOnGameObject(go, "main");
                if (fsm != null)
                {
                    // The spawned FSM is expected to have variables named battleObj and direction;
                    // unlike GameObjectSpawn, no init event is sent.
                    fsm.Fsm.GetFsmObject("battleObj").Value = spawnData.Value;
                    fsm.Fsm.GetFsmEnum("direction").Value = direction.Value;
                }
            }
        }

        // prop must have at least as many entries as readProp, and spawnData must hold a
        // BattleObject for the cast.
        if (spawnData != null && readProp.Length > 0)
        {
            for (int i = 0; i < readProp.Length; i++)
            {
                prop[i].Value = ((BattleObject)spawnData.Value).CurAttr(readProp[i]);
                debug.log(readProp[i] + ": " + prop[i].Value);
            }
        }
    }

    void OnEvent(Avatar.Event evt)
    {
        if (StringTool.StringSame(evt.name, eventName.Value))
        {
            DoLoad();
            Finish();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        if (needRelease)
        {
            if (null != m_avatar)
            {
                m_avatar.onEvent -= OnEvent;
            }
        }
    }

    public override void Reset()
    {
        // Reset clears only these four fields; the name lists, bundle name, prop and readProp keep
        // their values.
        spawnData = null;
        pos = null;
        loadPointObj = null;
        parent = null;
    }
}
