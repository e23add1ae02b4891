/*
 * Base door: Start listens for 2D trigger entries on this object and calls the overridable
 * TriggerEvent, which is empty here, only for Player-tagged colliders on the default layer.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// 门基类
/// </summary>
public class BasicDoor : MonoBehaviour
{
    protected Transform triggerTrans = null;
    protected virtual void Awake()
    {
        triggerTrans = transform;

    }

    protected virtual void Start()
    {
        triggerTrans.OnTriggerEnter2DAsObservable().Subscribe(co =>
        {
            if (co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.DefaultLayer)
            {
                TriggerEvent();
            }
        }).AddTo(gameObject);

    }
    protected virtual void TriggerEvent()
    {

    }
}
