/*
 * Shows a hint marker as a finger or a circle at a given offset and scales the circle by a stored
 * factor. It switches the animator between a still clip and a moving clip, and each LateUpdate
 * pins the animator to zero local position unless the moving clip is active.
 */
using UnityEngine;

public class FingerUI : MonoBehaviour
{
    public Transform pos;
    public Animator animator;
    public GameObject finger;
    public GameObject quan;
    private bool isMove = false;
    float m_Scale = 1;

    public void SetInfo(Vector3 offs)
    {
        pos.localPosition = Vector3.zero;
        pos.localPosition = offs;
    }

    public void SetScale(float Scale)
    {
        m_Scale = Scale;
    }

    /// <summary>
    /// 0隐藏 1手势 2圆圈
    /// </summary>
    /// <param name="types"></param>
    public void SetType(int types)
    {
        finger.SetActive(false);
        quan.SetActive(false);
        // Both markers are hidden first, so type 0 or any value other than 1 or 2 leaves nothing
        // shown. The circle is rescaled even in the finger case.
        if (types == 1)
        {
            finger.SetActive(true);
            quan.transform.localScale = Vector3.one * m_Scale;
        }
        else if (types == 2)
        {
            quan.SetActive(true);
            quan.transform.localScale = Vector3.one * m_Scale;
        }
    }

    public void setAnimator(int v = 0)
    {
        if (v == 0)
        {
            animator.Play("fingerui");
            isMove = false;
        }
        else
        {
            animator.Play("fingerMoveui");
            isMove = true;
        }
    }

    public void LateUpdate()
    {
        // Skipped while the moving clip plays, so that clip keeps control of the position.
        if (!isMove)
            animator.transform.localPosition = Vector3.zero;
    }
}
