/*
 * Flashes a Spine skeleton between a tint and white, or fades it between two colors, by setting
 * the skeleton color from Update. SetData starts a blink whose tint and white phases shorten until
 * the phase length reaches zero, and then the component disables itself; SetGradient switches to a
 * timed fade whose Timer callback leads to the same self-disable. Disabling restores white and the
 * inspector's color and frame values, and enabling resets the blink counters.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class DOMaterialColor : MonoBehaviour
{
    public GameObject go;
    public int initFrame = 30;
    public int addFrame = 5;
    private SkeletonAnimation skeletonAnimation;

    private bool isRed;
    private int curFrame;
    private int m_maxFrame;

    public Color Color;
    private Color m_color = new Color();
    private int m_initFrame;
    private int m_addFrame;

    private Color m_curColor;
    private Color m_dirColor;
    private bool isGradient;

    void Awake()
    {
        skeletonAnimation = go.GetComponent<SkeletonAnimation>();
        m_color = Color;
        m_initFrame = initFrame;
        m_addFrame = addFrame;
    }

    public void Flash()
    {
        if (!skeletonAnimation)
        {
            return;
        }
        skeletonAnimation.Skeleton.SetColor(m_color);
    }

    void OnEnable()
    {
        EnableDataSet();
    }

    void OnDisable()
    {
        curFrame = 0;
        //设置为白色
        skeletonAnimation.Skeleton.SetColor(Color.white);

        m_initFrame = initFrame;
        m_addFrame = addFrame;
        m_color = Color;
    }

    private void EnableDataSet()
    {
        //闪光初始化
        isRed = true;
        curFrame = 0;
        m_maxFrame = m_initFrame;
    }

    /// <summary>
    /// Frame values replace the current ones only when both are positive, so SetData(color) keeps
    /// the last pair; an enabled component restarts at once, a disabled one restarts through
    /// OnEnable.
    /// </summary>
    public void SetData(Color _color, int _initFrame=0, int _addFrame = 0)
    {
        if (!skeletonAnimation)
        {
            return;
        }
        m_color = _color;
        if (_initFrame > 0 && _addFrame > 0)
        {
            m_initFrame = _initFrame;
            m_addFrame = _addFrame;
        }

        if (!this.enabled)
        {
            this.enabled = true;
        }
        else
        {
            EnableDataSet();
        }
    }

    void Update()
    {
        if (!skeletonAnimation)
        {
            return;
        }

        if (isGradient)
        {
            Gradient();
        }
        else
        {
            Blink();
        }
    }

    /// <summary>
    /// With initFrame 30 and addFrame 5, the tint shows for 30 frames, white for 30, then 25 and
    /// 25, down to 5 and 5; the phase length then reaches 0 and the next Update disables the
    /// component.
    /// </summary>
    private void Blink()
    {
        if (m_maxFrame <= 0)
        {
            this.enabled = false;
            return;
        }
        //所有帧数之和
        curFrame++;

        //一次动画帧数之和
        if (curFrame >= m_maxFrame)
        {
            try
            {
                if (isRed)
                {
                    //设置为红色
                    skeletonAnimation.Skeleton.SetColor(m_color);
                    isRed = false;
                }
                else if (!isRed)
                {
                    //设置为白色
                    skeletonAnimation.Skeleton.SetColor(Color.white);
                    isRed = true;

                    //闪烁范围
                    m_maxFrame -= m_addFrame;
                }
            }
            catch (System.Exception)
            {
            }
            curFrame = 0;
        }
    }

    public void SetGradient(Color str, Color end, float time)
    {
        if (!skeletonAnimation)
        {
            return;
        }

        this.enabled = true;
        m_curColor = str;
        // Per-second color step: white to red over 2 seconds gives -0.5 per second on green and
        // blue, so Gradient reaches red after 2 seconds of deltaTime.
        m_dirColor = (end - str) / time;
        isGradient = true;
        Timer.Instance.Add(time, 1, () =>
        {
            isGradient = false;
            m_maxFrame = 0;
        });
    }
    public void Gradient()
    {
        m_curColor += m_dirColor * Time.deltaTime;
        skeletonAnimation.Skeleton.SetColor(m_curColor);
    }
}
