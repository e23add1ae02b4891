/*
 * Spawns a pooled monster by name, initialises it with an id looked up in idGroup, and places it
 * at pos, at loadPointObj or at the owner. With needRelease set, it waits for an avatar event
 * named eventName before spawning and finishing, removing the handler in OnExit; otherwise it
 * spawns and finishes at once.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System.Collections.Generic;
using UnityEngine;

public class MonsterCreateTower : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public FsmString monsterName;

    public FsmVector3 pos;

    public FsmGameObject loadPointObj;
    /// <summary>
    /// 等待事件触发
    /// </summary>
    public FsmString eventName;

    public FsmString idGroup;

    public int id;

    /// <summary>
    /// 需要事件触发
    /// </summary>
    public bool needRelease;

    GameObject m_self;

    List<List<int>> group;

    public override void OnEnter()
    {
        m_self = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(m_self))
        {
            Finish();
            Debug.LogError("MonsterCreate 参数错误");
            return;
        }

        if (needRelease)
        {
            avatar.onEvent += OnEvent;
        }
        else
        {
            DoSpawn();
            Finish();
        }
    }

    void OnEvent(Avatar.Event evt)
    {
        if (StringTool.StringSame(evt.name, eventName.Value))
        {
            DoSpawn();
            Finish();
        }
    }

    void DoSpawn()
    {
        GameObject obj = ObjLoadManager.LoadObj(monsterName.Value, Vector3.zero, null, "monsters", PoolType.Monster);
        // idGroup is parsed on every spawn into rows of ints; each row whose first value equals id
        // calls Init with its second value, so no match leaves Init uncalled and several matches
        // call it several times.
        group = StringTool.toIntMatrixList(this.idGroup.ToString(), '/', '|');

        if (obj != null)
        {
            for (int i = 0; i < group.Count; i++)
            {
                if (id ==  group[i][0])
                {
                    obj.GetComponent<Monster>().Init(group[i][1], false);
                }
            }

            if (pos != null && !pos.IsNone)
            {
                obj.transform.localPosition = pos.Value;
            }
            else
            {
                obj.transform.localPosition = loadPointObj != null && loadPointObj.Value != null ? loadPointObj.Value.transform.position : Owner.transform.position;
            }
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        if (needRelease)
        {
            avatar.onEvent -= OnEvent;
        }
    }

    public override void Reset()
    {
        // A variable reference with no variable set makes pos report IsNone, so spawning falls
        // back to loadPointObj or the owner.
        pos = new FsmVector3 { UseVariable = true };
        loadPointObj = null;
        eventName = null;
    }
}
