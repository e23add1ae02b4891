/*
 * Shows emotes over a sprite: a timed idle loop, a heart or angry reaction to clicks, and a
 * one-shot emote on request. All timing uses MonoBehaviour.Invoke, so a CancelInvoke anywhere
 * stops every pending step, including the idle loop. Awake subscribes AddCount to the
 * OnSpriteClick global event and publishes the instance in m_spriteEmo.
 */
using FairyGUI;
using UnityEngine;

public class SpriteEmo : MonoBehaviour
{
    [Tooltip("静止多久出现表情")]
    public float ShowTime = 1f;
    [Tooltip("出现表情多久消失")]
    public float HideTime = 1.5f;
    [Tooltip("间隔时间")]
    public float Interval = 5f;

    public GameObject Heart;
    /// <summary>
    /// RanShowEmo draws from indices 0 to 3, and ShowEmo draws from index 4 onward, so the array
    /// needs more than four entries.
    /// </summary>
    public GameObject[] RanEmo;
    public GameObject Angry;
    private bool isStartCounting;

    private GameObject curEmo;
    private int clickCount;

    /// <summary>
    /// Refers to whichever instance ran Awake last.
    /// </summary>
    public static SpriteEmo m_spriteEmo;
    void Awake()
    {
        vp_GlobalEvent.Register("OnSpriteClick", AddCount);
        m_spriteEmo = this;
    }

    void Start()
    {

    }
    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameUtils.ItemMgr.AddItemCount(70706310, 200);

        }
    }
    void AddCount()
    {
        // Unity's boolean test is false once the component is destroyed, so a late global event
        // does nothing.
        if (this)
        {
            clickCount++;
            // Only the first click shows the heart, the second click changes nothing, and the
            // third and later clicks show the angry emote. HideEmo resets the count after
            // HideTime.
            if (clickCount >= 1 && clickCount < 2)
            {
                if (IsInvoking())
                    CancelInvoke();

                curEmo = Heart;
                curEmo.SetActive(true);
                Invoke("HideEmo", HideTime);
            }
            else if (clickCount >= 3)
            {
                // Cancelling here also drops the idle loop; the HideEmo scheduled below starts it
                // again.
                if (IsInvoking())
                    CancelInvoke();
                if (curEmo != Angry) {
                    curEmo.SetActive(false);
                    curEmo = Angry;
                }
                if (!curEmo.activeInHierarchy)
                {
                    curEmo.SetActive(true);
                }
                Invoke("HideEmo", HideTime);
            }
        }
    }
    /// <summary>
    /// Schedules the first idle emote after ShowTime, unless one is already pending or a battle is
    /// running.
    /// </summary>
    public void StartIdleCouting()
    {
        if (!IsInvoking("RanShowEmo")&& !GameUtils.InBattle)
            Invoke("RanShowEmo", ShowTime);
    }
    public void StopIdleCounting()
    {
        // Resets only when something is pending, and then cancels everything and clears the click
        // count.
        if (IsInvoking())
        {
            CancelInvoke();
            if (curEmo != null)
            {
                curEmo.SetActive(false);
            }
            clickCount = 0;
        }
    }
    private void RanShowEmo()
    {
        // Random.Range with integers excludes the upper bound, so this picks index 0, 1, 2 or 3.
        int ranEmoIndex = Random.Range(0, 4);
        curEmo = RanEmo[ranEmoIndex];
        curEmo.SetActive(true);
        Invoke("HideEmo", HideTime);
    }
    private void HideEmo()
    {
        curEmo.SetActive(false);
        clickCount = 0;
        // Chains the idle loop: show, hide after HideTime, then show again after Interval, until
        // it is cancelled.
        Invoke("RanShowEmo", Interval);
    }
    public void ShowEmo()
    {
        int ranEmoIndex = Random.Range(4, RanEmo.Length);
        curEmo = RanEmo[ranEmoIndex];
        curEmo.SetActive(true);
        // Hides through Hidee, which does not reschedule the idle loop, unlike HideEmo.
        Invoke("Hidee", 3);
    }
    public void Hidee()
    {
        curEmo.SetActive(false);
    }
}
