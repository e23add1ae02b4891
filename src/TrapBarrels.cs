/*
 * Barrel that shakes on each counted hit below MaxHitNum and, once the count reaches it, plays its
 * Spine break animation and destroys itself when that animation ends.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class TrapBarrels : TrapActivity
{
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;

    [SerializeField]
    private SpriteRenderer sprite;
    protected override void AddHitNum()
    {
        base.AddHitNum();
        if (curHitNum<MaxHitNum)
        {
            transform.DOPunchPosition(new Vector3(0.08f,0.08f,0),0.3f,300,500,false);
        }
        else
        {
            skeletonAnimation.AnimationName = "animation";
            sprite.gameObject.SetActive(false);
            skeletonAnimation.state.Complete += OnplayComplete;
        }
       
    }

    private void OnplayComplete(TrackEntry trackEntry)
    {
        // Unsubscribing first keeps the handler from firing again if the track completes more than
        // once.
        skeletonAnimation.state.Complete -= OnplayComplete;
        Destroy();
    }
}
