/*
 * Plays an assistant's skill animation and releases its effect in a single step. OnEnter reads the
 * AttackSkill from the skill variable, starts its animation on the SpriteAssistant's Spine
 * skeleton and hooks the skeleton's Event and Complete callbacks. It then turns the skeleton
 * toward the skill target when allowed and calls Create. Create either adds the skill's buff to
 * the target or instantiates the first release's prefabs and configures each through its named
 * FSM. The action finishes within OnEnter, and OnExit unhooks the callbacks when a skeleton was
 * set.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Spine.Unity;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 人物施放技能默认继承这个
    /// </summary>
    [ActionCategory("Custom")]
    [Tooltip("")]
    public class AssistantRelease : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmObject skill;
        public FsmString fsmName;

        private GameObject go;
        private SkeletonAnimation _skel;
        private AttackSkill _attackSkill;
        private Role role;
        /// <summary>
        /// Index into _attackSkill.releases. It is reset to -1 on entry so that Create's increment
        /// picks release 0.
        /// </summary>
        private int _releaseIdx;

        public FsmVector3 offectPos;

        public override void OnEnter()
        {
            base.OnEnter();

            go = this.Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
            {
                this.Finish();
                return;
            }
            role = go.GetComponent<Role>();
            _attackSkill = (skill.Value as AttackSkill);
            if (_attackSkill)
            {
                _skel = go.GetComponent<SpriteAssistant>().skel;
                _skel.state.SetAnimation(0, _attackSkill.aniName, false);
                _skel.state.Event += OnEvent;
                _skel.state.Complete += OnComplete;
                _releaseIdx = -1;
                // Facing is set only when there is no Role or the Role allows turning; FlipX
                // becomes true when the target is to the right of the skeleton.
                if (role == null)
                {
                    _skel.skeleton.FlipX = _attackSkill.target.transform.position.x > _skel.transform.position.x;
                }
                else if (role != null && role.IsTurn)
                {
                    _skel.skeleton.FlipX = _attackSkill.target.transform.position.x > _skel.transform.position.x;
                }

                Create();
            }
            this.Finish();
        }

        void OnComplete(Spine.TrackEntry trackEntry)
        {
            this.Finish();
        }

        public override void OnExit()
        {
            base.OnExit();
            if (_skel == null)
            {
                return;
            }
            _skel.state.Event -= OnEvent;
            _skel.state.Complete -= OnComplete;
        }

        void OnEvent(Spine.TrackEntry trackEntry, Spine.Event evt)
        {
        }
        
        void Create()
        {
            // Assistant-sign skills only buff the target and spawn nothing.
            if (_attackSkill.sign == SkillSign.Assistant)
            {
                _attackSkill.target.GetComponent<BattleObject>().AddBuff(_attackSkill.buff);
            }
            else
            {
                _releaseIdx++;
                for (int i = 0; i < _attackSkill.releases[_releaseIdx].objects.Length; i++)
                {
                    Transform obj = MonoBehaviour.Instantiate(_attackSkill.releases[_releaseIdx].objects[i].prefab, GameUtils.Scene.transform).transform;
                    // Each spawned object is destroyed after 5 seconds, whether or not it has a
                    // matching FSM.
                    MonoBehaviour.Destroy(obj.gameObject, 5);
                    PlayMakerFSM[] fsms = obj.GetComponents<PlayMakerFSM>();
                    PlayMakerFSM mainFsm = System.Array.Find(fsms, (PlayMakerFSM makerFsm) =>
                    {
                        return makerFsm.FsmName == fsmName.Value;
                    });

                    if (mainFsm != null)
                    {
                        // The x offset is mirrored when the skeleton is flipped; for example,
                        // offectPos (1,2,0) becomes (-1,2,0).
                        Vector3 offect = new Vector3();
                        if (_skel.Skeleton.FlipX == true)
                        {
                            offect = new Vector3(-offectPos.Value.x, offectPos.Value.y, offectPos.Value.z);
                        }
                        else
                        {
                            offect = offectPos.Value;
                        }
                        Vector3 pos = _skel.transform.position + offect;
                        mainFsm.Fsm.GetFsmVector3("initPos").Value = pos;
                        // A flipped skeleton maps to RIGHT and an unflipped one to LEFT.
                        mainFsm.Fsm.GetFsmEnum("direction").Value = _skel.skeleton.FlipX ? FaceDirection.RIGHT : FaceDirection.LEFT;
                        // groundY is the skeleton's own y. It is sent along with the spawn
                        // position, the assistant's BattleObject and the target before DoRelease
                        // fires.
                        mainFsm.Fsm.GetFsmFloat("groundY").Value = _skel.transform.position.y;
                        mainFsm.Fsm.GetFsmObject("battleObj").Value = _skel.GetComponent<BattleObject>();
                        mainFsm.Fsm.GetFsmGameObject("target").Value = _attackSkill.target;
                        mainFsm.SendEvent("DoRelease");
                    }
                }
            }
        }
    }
}
