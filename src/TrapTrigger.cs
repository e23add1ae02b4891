/*
 * Switch that, when any collider enters it, applies one action to the listed traps and to the
 * TrapBase components on and under the listed objects: Destroy for Destroy and DestroySceneUnLock,
 * and Trigger for StartTrap. With DestroySceneUnLock, Start subscribes nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;

public class TrapTrigger : MonoBehaviour
{
    [SerializeField]
    public TrapBase[] traps;

    [SerializeField]
    public GameObject[] gameObjects;

    [SerializeField]
    public TrapTriggerType trapTriggerType = TrapTriggerType.StartTrap;

    void Start()
    {
        if (trapTriggerType == TrapTriggerType.DestroySceneUnLock)
        {
            
        }
        else
        {
            ObservableTrigger2DTrigger trigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();

            trigger.OnTriggerEnter2DAsObservable().Subscribe(d =>
            {
                TrapCall();

            }).AddTo(gameObject);
        }
       
    }

    void TrapCall()
    {
        System.Action<TrapBase> call = trap =>
       {
           // DestroySceneUnLock and Destroy both destroy; any type other than these and StartTrap
           // leaves the trap untouched.
           if (trapTriggerType == TrapTriggerType.DestroySceneUnLock || trapTriggerType == TrapTriggerType.Destroy)
           {
               trap.Destroy();
           }
           else if (trapTriggerType == TrapTriggerType.StartTrap)
           {
               trap.Trigger();
           }
       };

        if (traps != null && traps.Length > 0)
        {
            for (int i = 0; i < traps.Length; i++)
            {
                var trap = traps[i];
                if (trap == null)
                {
                    continue;
                }

                call(trap);
            }
        }

        if (gameObjects != null && gameObjects.Length > 0)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                var go = gameObjects[i];
                if (go == null)
                {
                    continue;
                }

                // GetComponentsInChildren also returns the root's own TrapBase, so that one
                // receives the action twice; the shown Destroy and Trigger implementations ignore
                // the repeat through isDestroy, isRun or isDelayDestroy.
                TrapBase ta = go.GetComponent<TrapBase>();
                if (ta != null)
                {
                    call(ta);
                }

                TrapBase[] traps1 = go.GetComponentsInChildren<TrapBase>();
                if (traps1 == null)
                {
                    continue;
                }

                for (int j = 0; j < traps1.Length; j++)
                {
                    var trap1 = traps1[j];
                    call(trap1);
                }
            }
        }
    }
}
