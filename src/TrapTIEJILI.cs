/*
 * Trap whose trigger sits on the SpriteRenderer child. A Player-tagged, targeted role on the
 * matching feet layer and inside the depth band makes it hide itself (keepOnTrigger) or destroy
 * itself, but only while isDestroy is true.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Events;

public class TrapTIEJILI : TrapBase
{
    public int damage = 5;
    public bool isDestroy = true;

    void Start()
    {
        isRun = true;
        var rotateTarget = transform.Find("SpriteRenderer");
        ObservableTrigger2DTrigger trigger = rotateTarget.gameObject.AddComponent<ObservableTrigger2DTrigger>();

        trigger.OnTriggerEnter2DAsObservable().Subscribe(collider2D =>
        {
            if (!CheckJumpLayer(collider2D.gameObject))
            {
                return;
            }

            Role role = collider2D.GetComponentInParent<Role>();
            if (!IsRoleTarget(role) || !CheckDepth(role.transform))
            {
                return;
            }

            // The tag is checked on the Role's own object, not on the collider that entered.
            if (role.tag != TagMgr.Player)
            {
                return;
            }

            if (isDestroy)
            {
                if (keepOnTrigger)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
            }

        }).AddTo(gameObject);
    }
}
