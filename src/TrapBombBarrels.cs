/*
 * A TrapActivity that leaves hit counting empty and, when destroyed, kills any DOTween tweens on
 * its sprite.
 */
using DG.Tweening;
using UnityEngine;

public class TrapBombBarrels : TrapActivity
{
    public Vector3 offset;
    public SpriteRenderer sprite;
    public BoxCollider2D boxCollider2D;
    public float time;
    private Spine.Unity.SkeletonAnimation skeletonAnimation;

    private void OnDestroy()
    {
        sprite.DOKill();
    }

    protected override void AddHitNum()
    {
    }

}
