/*
 * Pins this UI element over the assigned target each frame and destroys it when the target is
 * destroyed.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class UIFollowSceneObject : MonoBehaviour {

    [System.NonSerialized]
    public Vector3 offset;

    public GameObject target
    {
        set
        {
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            value.OnDestroyAsObservable().Subscribe(_ =>
            {
                Destroy(gameObject);
            }).AddTo(gameObject);

            Observable.EveryUpdate().Subscribe(_ =>
            {
                // offset is in viewport units before scaling; e.g. 0.1 in y on a 1080-pixel-high
                // screen lifts the element 108 pixels, using the screen size captured when target
                // was assigned.
                Vector3 pos = Camera.main.WorldToViewportPoint(value.transform.position) + offset;
                pos.Scale(screenSize);
                transform.position = pos;
            }).AddTo(gameObject);
        }
    }
}
