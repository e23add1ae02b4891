/*
 * Waits for a named animation event from the owner's avatar, then loads a skill prefab from the
 * "skills" asset bundle and prepares its "main" FSM. The loaded object is reparented under the
 * scene root and given the caster's BattleObject, a target, the facing direction, the target's
 * position and ground height, and the hold count. It is then sent "SkillInit". OnExit removes the
 * handler added in OnEnter.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UniRx;

[ActionCategory("MyAction/Input")]
public class CastElementSkill : ComponentAction<Avatar>
{

    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public FsmString skillPrefab;
    /// <summary>
    /// 当收到此avartr的event.name触发
    /// </summary>
    [RequiredField]
    public FsmString eventName;

    public FsmGameObject skillTarget;

    public FsmInt holdCount;

    private GameObject m_self;
    public override void OnEnter()
    {
        m_self = Fsm.GetOwnerDefaultTarget(gameObject);


        if (!UpdateCache(m_self))
        {
            Finish(); Debug.LogError("CastElementSkill 参数错误"); return;
        }
        avatar.onEvent += OnEvent;
    }
    void OnEvent(Avatar.Event evt)
    {
        if (StringTool.StringSame(evt.name, eventName.Value))
        {

            AssetBundleMgr.LoadAssetBundleAsync("skills", skillPrefab.Value).Subscribe(go =>
            {

                go.transform.SetParent(GameUtils.Scene.transform);

                PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(go, "main");
                // Without a "main" FSM, the loaded object is only reparented and gets no setup.
                if (fsm != null)
                {
                    // With no skill target set, the caster is the target, so initPos and groundY
                    // come from the caster's own position.
                    GameObject target = skillTarget.Value != null ? skillTarget.Value : m_self;
                    fsm.Fsm.GetFsmObject("battleObj").Value = m_self.GetComponent<BattleObject>();
                    fsm.Fsm.GetFsmObject("target").Value = target;
                    fsm.Fsm.GetFsmEnum("direction").Value = avatar.faceDirection;
                    GameUtils.SetFsmVariable<Vector3>(fsm.Fsm, "initPos", target.transform.position);
                    GameUtils.SetFsmVariable<float>(fsm.Fsm, "groundY", target.transform.position.y);
                    GameUtils.SetFsmVariable<int>(fsm.Fsm, "holdCount", holdCount.Value);

                    GameUtils.SendFsmEvent(fsm.Fsm, "SkillInit");
                }
                Finish();
            });

            // This Finish runs as soon as the load is started, before the subscription callback
            // above.
            Finish();



        }
    }
    public override void OnExit()
    {
        base.OnExit();
        avatar.onEvent -= OnEvent;
    }

    public override void Reset()
    {

        // Reset clears only skillTarget; the other fields keep their values.
        skillTarget = null;
    }
}
