/*
 * Quagmire area that listens for feet colliders entering and leaving its trigger and keeps only
 * those on the layer matching isJump whose parent Role is in a targeted camp.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Events;

public class TrapQuagmire : TrapBase
{
    public float speed = -0.4f;

    void Start()
    {
        ObservableTrigger2DTrigger trigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();

        trigger.OnTriggerEnter2DAsObservable().Subscribe(collider =>
        {
            if (!CheckJumpLayer(collider.gameObject))
            {
                return;
            }

            Role role = collider.gameObject.GetComponentInParent<Role>();
            if (!IsRoleTarget(role))
            {
                return;
            }

        }).AddTo(gameObject);

        trigger.OnTriggerExit2DAsObservable().Subscribe(collider =>
        {
            // Exit uses the same layer and camp checks as entry, so both events pass the same set
            // of roles.
            if (!CheckJumpLayer(collider.gameObject))
            {
                return;
            }

            Role role = collider.gameObject.GetComponentInParent<Role>();
            if (!IsRoleTarget(role))
            {
                return;
            }

        }).AddTo(gameObject);
    }
}
