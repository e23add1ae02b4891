/*
 * Spawns effect objects on Spine skeleton bones when a named animation event fires, and reuses
 * them on later firings. When the avatar starts an animation, OnAniStart drops the handler left by
 * the previous animation, finds the AttachInfo whose aniName matches, and subscribes a handler. On
 * each event named evtName, that handler calls CreateAttachment for the next entry in that info's
 * events array. Spawned objects are cached per prefab in _caches, so repeats reactivate and
 * restart them instead of instantiating again; StopAllEffect hides them all. _evtIndex is state
 * shared by these calls and cycles through the events array.
 */
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(SkeletonAnimation))]
public class AvatarAttacher : MonoBehaviour
{
    [Serializable]
    public struct AttachInfo
    {

        [SpineAnimation]
        public string aniName;

        [Serializable]
        public struct Attachment
        {
            public string boneName;
            public GameObject attachment;
            public float rotate;
        }

        [Serializable]
        public struct Event
        {
            public Attachment[] attachments;
        }

        public float delayTime;
        public Event[] events;
    }

    [SpineEvent]
    public string evtName;
    public Avatar avatar;
    public AttachInfo[] attachments;
    Action clearFunc;
    public Dictionary<GameObject, GameObject> _caches = new Dictionary<GameObject, GameObject>();
    int _evtIndex = 0;

    void Awake()
    {
        // The subscription is made only when an event name and avatar are set and
        // GetUI<PlayerUI>() returns null at Awake.
        if (!string.IsNullOrEmpty(evtName) && avatar != null)
        {
            var ui = GameUtils.UiMgr.GetUI<PlayerUI>();
            if (ui == null)
                avatar.onStart += OnAniStart;
        }
    }

    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(evtName) && avatar != null)
            avatar.onStart -= OnAniStart;
    }

    void OnAniStart(string aniName, bool jumpTime)
    {
        // Removing the previous handler first keeps at most one onEvent handler attached, so
        // events of a new animation never trigger entries of the old one.
        if (clearFunc != null)
        {
            clearFunc();
            clearFunc = null;
        }
        // For an animation with no matching entry, no handler stays attached.
        int atcIndex = Array.FindIndex(attachments, a => a.aniName == aniName);
        if (atcIndex != -1)
        {
            // With jumpTime true, the sequence resumes from the current _evtIndex instead of
            // restarting at the first entry.
            if (!jumpTime)
                _evtIndex = 0;
            AttachInfo attachInfo = attachments[atcIndex];

            Action<Avatar.Event> evtAction = (e) =>
            {
                if (string.Compare(e.name, evtName, StringComparison.Ordinal) == 0)
                {
                    // The index wraps before use. For example, with 3 event entries the fourth
                    // firing finds _evtIndex == 3, resets it to 0 and replays the first entry.
                    if (_evtIndex == attachInfo.events.Length)
                        _evtIndex = 0;
                    CreateAttachment(attachInfo);
                }
            };
            avatar.onEvent += evtAction;
            clearFunc = () => avatar.onEvent -= evtAction;
        }
    }


    void CreateAttachment(AttachInfo attachInfo)
    {
        // _evtIndex moves on by one event entry, however many attachments the entry holds.
        var curEvt = attachInfo.events[_evtIndex];
        for (int j = 0; j < curEvt.attachments.Length; j++)
        {
            var att = curEvt.attachments[j];
            GameObject go;
            // The cache key is the prefab itself, so each prefab gets a single instance per
            // component.
            if (!_caches.ContainsKey(att.attachment))
            {
                Transform bone = avatar.GetOrCreateBone(att.boneName);
                // When GetOrCreateBone yields null, the effect is parented to avatar.effectPos.
                go = Object.Instantiate(att.attachment, bone ?? avatar.effectPos);
                _caches.Add(att.attachment, go);
            }
            else
            {
                go = _caches[att.attachment];
                if (!go.activeSelf) go.SetActive(true);
                var particleSystems = go.GetComponentsInChildren<ParticleSystem>();
                if (particleSystems.Length > 0)
                {
                    for (int k = 0; k < particleSystems.Length; k++)
                    {
                        // Simulate(0, false, true) restarts each system from time zero before
                        // Play, so a reused effect replays from its start. Particle effects take
                        // att.rotate as startRotation; objects without particles get it as the Z
                        // rotation of their transform.
                        particleSystems[k].Simulate(0, false, true);
                        particleSystems[k].Play();
                        var particleMain = particleSystems[k].main;
                        particleMain.startRotation = att.rotate;
                    }
                }
                else
                {
                    go.transform.setRotateZ(att.rotate);
                }
            }
            go.transform.localPosition = Vector3.zero;
            // The effect is mirrored to match the avatar's facing: Y rotation 180 when facing
            // RIGHT, 0 otherwise.
            if (avatar.faceDirection == FaceDirection.RIGHT)
                go.transform.setRotateY(180);
            else
                go.transform.setRotateY(0);
        }
        _evtIndex++;
    }

    public void StopAllEffect()
    {
        // Objects are only deactivated and stay in _caches, so the next firing reuses them.
        foreach (var item in _caches)
        {
            if (item.Value.activeSelf)
                item.Value.SetActive(false);
        }
    }
}
