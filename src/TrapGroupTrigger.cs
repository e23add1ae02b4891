/*
 * Relay that, when any collider enters its trigger, walks the traps list and applies one action to
 * every TrapBase on each listed object and its children: Trigger for StartTrap, Destroy for
 * Destroy, and nothing for other types. Entering colliders are not filtered by tag or layer.
 */
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using System;

public class TrapGroupTrigger : MonoBehaviour
{
    [SerializeField]
    public GameObject[] traps;

    [SerializeField]
    public TrapTriggerType trapTriggerType = TrapTriggerType.StartTrap;

    void Start()
    {
        ObservableTrigger2DTrigger trigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();

        trigger.OnTriggerEnter2DAsObservable().Subscribe(d =>
        {
            // Null entries are skipped; GetComponentsInChildren includes the object itself, so a
            // TrapBase on the root is reached too.
            for (int i = 0; i < traps.Length; i++)
            {
                var go = traps[i];
                if (go == null)
                {
                    continue;
                }

                TrapBase[] trapBase = go.GetComponentsInChildren<TrapBase>();
                if (trapBase==null)
                {
                    return;
                }

                for (int j = 0; j < trapBase.Length; j++)
                {
                    var trap = trapBase[j];
                    if (trapTriggerType == TrapTriggerType.StartTrap)
                    {
                        trap.Trigger();
                    }
                    else if (trapTriggerType == TrapTriggerType.Destroy)
                    {
                        trap.Destroy();
                    }
                }

            }


        }).AddTo(gameObject);
    }
    
}
