using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// Spawns a pooled monster by name, either at once or when the owner's avatar raises the named
/// event.
/// </summary>
public class MonsterCreate : ComponentAction<Avatar>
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

    public int id;

    /// <summary>
    /// 需要事件触发
    /// </summary>
    public bool needRelease;

    GameObject m_self;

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
			// In event mode the action waits for the event, and the handler stays registered
			// until OnExit removes it.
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

        if (obj != null)
        {
            obj.GetComponent<Monster>().Init(id, false);

            // An FSM variable field is usually non-null, so the check also tests IsNone; Reset
            // marks it as None to enable the fallback.
            if (pos != null && !pos.IsNone)
            {
                obj.transform.localPosition = pos.Value;
            }
            else
            {
                // The fallback uses a world position but assigns it as a local position; the two
                // agree only when the monster has no parent.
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
		pos = new FsmVector3 { UseVariable = true };
		loadPointObj = null;
		eventName = null;
	}
}
