/*
 * Counts a named animation event while the state runs and spawns or replays attached effects when
 * the count reaches configured values. OnEnter resets the shared holdTimeCount FSM int to zero and
 * fills m_countDic from the effects array, keyed by countToEmit. OnEvent increments the count and
 * looks it up. CreateAttachment instantiates each prefab under its bone once, caches that
 * instance, and on later hits reactivates or restarts it. m_caches is not cleared on exit, so
 * instances are reused on later entries of the state.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;
using DG.Tweening;
using System.Collections.Generic;

[ActionCategory("MyAction/Avatar")]
public class AvatarHoldEvent : ComponentAction<Avatar>
{
    [RequiredField]
    [CheckForComponent(typeof(Avatar))]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    public FsmInt holdTimeCount;

    [RequiredField]
    public FsmString holdEventName;

    public HoldEffect[] effects;

    /// <summary>
    /// Maps each attachment prefab to the single instance made from it.
    /// </summary>
    Dictionary<GameObject, GameObject> m_caches = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// Keyed by hold count: an effect with countToEmit 3 fires on the third matching event.
    /// </summary>
    Dictionary<int, AttachInfo> m_countDic = new Dictionary<int, AttachInfo>();

    public override void OnEnter()
    {

        base.OnEnter();
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (!UpdateCache(go))
        {
            Finish();
            Debug.LogError("AvatarHoldEvent 参数错误");
            return;
        }
        avatar.onEvent += OnEvent;

        holdTimeCount.Value = 0;

        if (effects.Length > 0)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                GameUtils.AddOrSet(m_countDic, this.effects[i].countToEmit.Value, this.effects[i].attachments);
            }
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        avatar.onEvent -= OnEvent;
    }
    private void OnEvent(Avatar.Event evt)
    {
        if (StringTool.StringSame(evt.name, holdEventName.Value))
        {
            holdTimeCount.Value++;

            AttachInfo _attach;
            if (m_countDic.TryGetValue(holdTimeCount.Value, out _attach))
            {
                CreateAttachment(_attach);
            }
        }
    }

    void CreateAttachment(AttachInfo _attachInfo)
    {
        for (int i = 0; i < _attachInfo.attachments.Length; i++)
        {
            AttachInfo.Attachment attaches = _attachInfo.attachments[i];

            GameObject EndureEffect_1;
            if (!m_caches.ContainsKey(attaches.attachment))
            {
                Transform followBone = avatar.GetOrCreateBone(attaches.boneName);
                // Falls back to avatar.effectPos when the bone lookup returns null.
                EndureEffect_1 = GameObject.Instantiate(attaches.attachment, followBone == null ? avatar.effectPos : followBone);
                m_caches.Add(attaches.attachment, EndureEffect_1);
            }
            else
            {
                EndureEffect_1 = m_caches[attaches.attachment];
                // An inactive cached instance is simply shown again; an already active one is
                // restarted below.
                if (!EndureEffect_1.activeSelf)
                {
                    EndureEffect_1.SetActive(true);
                }
                else
                {
                    ParticleSystem[] systems = EndureEffect_1.GetComponentsInChildren<ParticleSystem>();
                    if (systems.Length > 0)
                    {
                        for (int p = 0; p < systems.Length; p++)
                        {
                            // Simulate with restart set resets each particle system to time zero
                            // before Play, so the effect replays from its start.
                            systems[p].Simulate(0, false, true);
                            systems[p].Play();

                            ParticleSystem.MainModule main = systems[p].main;
                            main.startRotation = attaches.rotate;
                        }
                    }
                    else
                    {
                        // Objects without particle systems take the rotation on their transform
                        // instead.
                        EndureEffect_1.transform.setRotateZ(attaches.rotate);
                    }
                }
            }

            // Position and facing are reset on every emit so the effect sits at its parent's
            // origin and mirrors the avatar, with a Y rotation of 180 when it faces left.
            EndureEffect_1.transform.localPosition = Vector3.zero;
            if (avatar.faceDirection == FaceDirection.LEFT)
            {
                EndureEffect_1.transform.setRotateY(180);
            }
            else
            {
                EndureEffect_1.transform.setRotateY(0);
            }
        }
    }
    [System.Serializable]
    public class HoldEffect
    {
        public FsmInt countToEmit;
        public AttachInfo attachments;
    }
    [System.Serializable]
    public class AttachInfo
    {
        [System.Serializable]
        public class Attachment
        {
            public string boneName;
            public GameObject attachment;
            public float rotate;
        }
        public Attachment[] attachments;
    }
}
