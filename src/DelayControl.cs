/*
 * Hides effectObj on wake, shows it delayShowTime frames later, and destroys it delayDestroyTime
 * frames after destroyObj is destroyed.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class DelayControl : MonoBehaviour
{

    [SerializeField]
    public GameObject effectObj;
    [SerializeField]
    public GameObject destroyObj;
    [Tooltip("单位为： 秒")]
    [SerializeField]
    public int delayShowTime;
    [SerializeField]
    public int delayDestroyTime;

    private void Awake()
    {
        if (effectObj != null)
        {
            effectObj.SetActive(false);
        }
        // TimerFrame counts frames, so a delayShowTime of 3 shows the effect three frames after
        // Awake; AddTo cancels the timer if this object is destroyed first.
        Observable.TimerFrame(delayShowTime).Subscribe(l =>
        {
            if (effectObj != null)
            {
                effectObj.SetActive(true);
            }
        }).AddTo(gameObject);

        if (destroyObj != null)
        {
            destroyObj.OnDestroyAsObservable().Subscribe(unit =>
            {
                // The countdown starts only once destroyObj is gone, and it is dropped if this
                // object no longer exists by then.
                Observable.TimerFrame(delayDestroyTime).Subscribe(l =>
                {
                    if (effectObj != null)
                    {
                        Destroy(effectObj);
                    }
                }).AddTo(gameObject);
            }).AddTo(gameObject);
        }
    }
}
