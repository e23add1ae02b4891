/*
 * Rolling stone that starts itself from Start. After delay it tweens linearly moveSpeed × holdTime
 * along x or y in faceDirection over holdTime, spins its SpriteRenderer child every frame and
 * keeps z equal to y. TrapType One destroys it when the tween completes, while Loop repeats the
 * run indefinitely. A Destroy request made while it is running is deferred to the end of the
 * current loop step or to the next Trigger call.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

public class TrapRollingStone : TrapBase
{
    public FaceDirection faceDirection= FaceDirection.LEFT;
    public StoneMoveType MoveType = StoneMoveType.Horizontal;

    [Tooltip("延迟")]
    public float delay = 0;
    [SerializeField]
    public TrapType TrapType = TrapType.One;
    public float moveSpeed = 3;
    public float holdTime = 5;
    public int damage = 10;
    [Tooltip("旋转速度")]
    public float rotateSpeed = 1;
    private bool isDelayDestroy;

    void Start()
    {
        ObservableTrigger2DTrigger trigger = gameObject.AddComponent<ObservableTrigger2DTrigger>();

        trigger.OnTriggerEnter2DAsObservable().Subscribe(collision =>
        {
            if (!CheckJumpLayer(collision.gameObject))
            {
                return;
            }

        }).AddTo(gameObject);

        Trigger();
    }

    private void OnDestroy()
    {
        transform.DOKill();
    }

    public override void Destroy()
    {
        // While running, only the flag is set; destruction happens later through DelayedDestroy or
        // Trigger.
        if (!isRun)
        {
            base.Destroy();
        }
        else
        {
            isDelayDestroy = true;
        }
    }

    public override void Trigger()
    {
        if (isDelayDestroy)
        {
            base.Destroy();
            return;
        }

        // Nothing in this class clears isRun, so once started the stone ignores further Trigger
        // calls.
        if (isRun)
        {
            return;
        }

        isRun = true;
        var rotateTarget = transform.Find("SpriteRenderer");
        var effect = transform.Find("effect");
        Observable.Timer(System.TimeSpan.FromSeconds(delay)).Subscribe(time =>
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // E.g. moveSpeed 3 and holdTime 5 give 15 units; facing LEFT from x = 2, the tween
            // goes to x = -13 in 5 s.
            var dis = moveSpeed*holdTime;

            dis = faceDirection == FaceDirection.LEFT?-dis:dis;
            Tweener tweener = null;
            if (MoveType == StoneMoveType.Horizontal)
            {
                dis += transform.position.x;
                tweener = transform.DOMoveX(dis, holdTime).SetEase(Ease.Linear);
            }
            else
            {
                dis += transform.position.y;
                tweener = transform.DOMoveY(dis, holdTime).SetEase(Ease.Linear);

            }

            if (TrapType == TrapType.Loop)
            {
                // SetLoops(-1) repeats indefinitely; each step restarts the punch shake and checks
                // for a deferred Destroy.
                tweener.SetLoops(-1).OnStepComplete(() =>
                {
                    rotateTarget.DOPunchPosition(new Vector3(0.04f, 0.04f, 0), holdTime + 2.0f, 1000, 1f, false);
                   
                    if (isDelayDestroy)
                    {
                        DelayedDestroy();
                    }
                   
                });
            }
            else
            {
                tweener.OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            }

            // Rotation is applied each frame in degrees and is not scaled by delta time; LEFT
            // spins with a positive z angle.
            var curRotateSpeed = faceDirection == FaceDirection.LEFT?rotateSpeed:-rotateSpeed;
            rotateTarget.DOPunchPosition(new Vector3(0.04f, 0.04f, 0), holdTime + 2.0f, 1000, 1f, false);
            Observable.EveryUpdate().Subscribe(l =>
            {
                if (rotateTarget != null)
                {
                    rotateTarget.Rotate(new Vector3(0, 0, curRotateSpeed));
                }

                // Copying y into z each frame keeps the z position following the vertical position
                // while the stone moves.
                transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y);
                
            }).AddTo(gameObject);

            if (effect != null)
            {
                if (faceDirection == FaceDirection.LEFT)
                {
                    effect.transform.localPosition = effectLeftPos;
                }
                else
                {
                    effect.transform.localPosition = effectRightPos;
                }
            }

        }).AddTo(gameObject);
        
    }

    private static readonly Vector3 effectLeftPos = new Vector3(1.21f,0.172f,0f);
    private static readonly Vector3 effectRightPos = new Vector3(-0.997f, 0.172f, 0f);

    /// <summary>
    /// Calls TrapBase.Destroy directly, because going through the override would only set
    /// isDelayDestroy again while isRun stays true.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    private void DelayedDestroy()
    {
        base.Destroy();
    }
}
