/*
 * Base for traps whose behaviour is chosen by trapActivityType flags. Awake calls Register, which
 * tests each flag separately, so several behaviours can combine: Nav adds a navigation obstacle,
 * Hit adds a BattleObject, and TriggerDamage removes the trap when the player walks into it. The
 * Register methods are virtual, so a subclass can replace one behaviour.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class TrapActivity : TrapBase
{
    [SerializeField]
    protected int MaxHitNum;

    protected BattleObject battleObject;

    [SerializeField]
    protected int damage = 0;

    protected int curHitNum;

    [SerializeField]
    [BitMask(typeof(TrapActivityType))] public TrapActivityType trapActivityType;

    [SerializeField]
    private Collider2D navCollider2D;

    private void Awake()
    {
        Register();
    }

    protected virtual void Register()
    {
        if ((trapActivityType & TrapActivityType.Nav) != 0)
        {
            RegisterNav();
        }

        if ((trapActivityType & TrapActivityType.Hit) != 0)
        {
            RegisterHit();
        }

        if ((trapActivityType & TrapActivityType.TriggerDamage) != 0)
        {
            RegisterTrigger();
        }
    }

    protected virtual void RegisterTrigger()
    {
        ObservableTrigger2DTrigger trigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();

        // Only colliders tagged Player with a Role above them and inside the depth band count; the
        // trap then hides itself if keepOnTrigger is set and otherwise destroys itself. AddTo ends
        // the subscription with the object.
        trigger.OnTriggerEnter2DAsObservable().Subscribe(collider2D =>
        {
            if (collider2D.gameObject.tag == TagMgr.Player)
            {
                Role role = collider2D.GetComponentInParent<Role>();
                if (role == null || !CheckDepth(role.transform))
                {
                    return;
                }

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

    protected virtual void RegisterNav()
    {
        if (navCollider2D == null)
        {
            return;
        }

        // A BoxCollider2D gives a Box obstacle; any other collider shape falls back to Polygon.
        PolyNavObstacle.ShapeType shapeType = PolyNavObstacle.ShapeType.Polygon;
        if (navCollider2D is BoxCollider2D)
        {
            shapeType = PolyNavObstacle.ShapeType.Box;
        }

        PolyNavObstacle polyNavObstacle = navCollider2D.gameObject.AddComponent<PolyNavObstacle>();
        polyNavObstacle.shapeType = shapeType;
    }
    protected virtual void RegisterHit()
    {
        // The null check keeps a repeated call from adding a second BattleObject.
        if (battleObject == null)
        {
            battleObject = gameObject.AddComponent<BattleObject>();
            battleObject.Init(null, CampType.NONE);
        }
    }

    protected virtual void OnDamage(DamageArgs obj)
    {
    }

    protected virtual void AddHitNum()
    {

    }

    public virtual void HitComplete()
    {

    }
}
