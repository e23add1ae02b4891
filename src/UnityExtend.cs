/*
 * Extension helpers for Unity objects. They cover single-axis setters for position, scale and
 * rotation, a width-only sprite fill, and vertical overlap tests between transforms. There are
 * also a button listener that plays a click sound, and helpers for components, colours and
 * recursive child search.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class UnityExtend
{
    /// <summary>
    /// Vector3 is a struct, so each setter copies the vector, changes one axis and assigns it back;
    /// setting trans.localPosition.x directly would not compile.
    /// </summary>
    public static void setLocalPosX(this Transform trans, float val)
    {
        var oriVec3 = trans.localPosition;

        oriVec3.x = val;

        trans.localPosition = oriVec3;
    }

    public static void setLocalPosY(this Transform trans, float val)
    {
        var oriVec3 = trans.localPosition;

        oriVec3.y = val;

        trans.localPosition = oriVec3;
    }

    public static void setLocalPosZ(this Transform trans, float val)
    {
        var oriVec3 = trans.localPosition;

        oriVec3.z = val;

        trans.localPosition = oriVec3;
    }

    public static void setPosX(this Transform trans, float val)
    {
        var oriVec3 = trans.position;

        oriVec3.x = val;

        trans.position = oriVec3;
    }

    public static void setPosY(this Transform trans, float val)
    {
        var oriVec3 = trans.position;

        oriVec3.y = val;

        trans.position = oriVec3;
    }

    public static void setPosZ(this Transform trans, float val)
    {
        var oriVec3 = trans.position;

        oriVec3.z = val;

        trans.position = oriVec3;
    }

    public static void setScaleX(this Transform trans, float val)
    {
        var oriVec3 = trans.localScale;

        oriVec3.x = val;

        trans.localScale = oriVec3;
    }

    public static void setScaleY(this Transform trans, float val)
    {
        var oriVec3 = trans.localScale;

        oriVec3.y = val;

        trans.localScale = oriVec3;
    }

    public static void setScaleZ(this Transform trans, float val)
    {
        var oriVec3 = trans.localScale;

        oriVec3.z = val;

        trans.localScale = oriVec3;
    }

    /// <summary>
    /// localEulerAngles is derived from the stored rotation, so the untouched axes are written back
    /// as Unity reports them, which can differ from the values first set.
    /// </summary>
    public static void setRotateX(this Transform trans, float val)
    {
        var loc = trans.localEulerAngles;

        loc.x = val;

        trans.localEulerAngles = loc;
    }

    public static void setRotateY(this Transform trans, float val)
    {
        var loc = trans.localEulerAngles;

        loc.y = val;

        trans.localEulerAngles = loc;
    }

    public static void setRotateZ(this Transform trans, float val)
    {
        var loc = trans.localEulerAngles;

        loc.z = val;

        trans.localEulerAngles = loc;
    }

    //血条特殊调整
    public static void FillAmount(this SpriteRenderer ren, float percent)
    {
        // Only width is scaled by percent and height stays full. Example: a 200×20 pixel rect
        // gives (2, 0.2), and percent 0.5 makes it (1, 0.2).
        var size = ren.sprite.rect.size * 0.01f;
        size.x *= percent;
        ren.size = size;
    }

    /// <summary>
    /// True when A's band [y - depthDown, y + depthUp] and B's band [y - bDepth.y, y + bDepth.x]
    /// overlap strictly. Example: A at y 0 with 1 and 1 spans [-1, 1], and B at 1.5 with (0.2, 0.4)
    /// spans [1.1, 1.7]. The test fails because 1 is not above 1.1. Touching edges return false.
    /// </summary>
    public static bool CheckDepth(this Transform transformA, Transform transformB, float depthUp, float depthDown, Vector2 bDepth)
    {
        var AUp = transformA.position.y + depthUp;
        var ADown = transformA.position.y - depthDown;

        var BUp = transformB.position.y + bDepth.x;
        var BDown = transformB.position.y - bDepth.y;

        return (ADown < BUp && AUp > BDown);
    }

    /// <summary>
    /// Same test, but A's centre height is passed in as transformAup and trans is not read.
    /// </summary>
    public static bool CheckDepth(this Transform trans, float transformAup, Transform transformB, float depthUp, float depthDown, Vector2 bDepth)
    {
        var AUp = transformAup + depthUp;
        var ADown = transformAup - depthDown;

        var BUp = transformB.position.y + bDepth.x;
        var BDown = transformB.position.y - bDepth.y;

        return (ADown < BUp && AUp > BDown);
    }

    public static void AddListenerPlayAudio(this Button btn, UnityAction unity)
    {
        // The click sound plays before the action and still plays when unity is null.
        btn.onClick.AddListener(
            () =>
            {
                GameUtils.PlayAudio("btnClick");
                if (unity != null)
                    unity();
            }
            );
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        var obj = go.GetComponent<T>();

        if (obj != null)
            return obj;

        return go.AddComponent<T>();
    }

    public static Vector4 ColorToVector(this Color color)
    {
        return new Vector4(color.r, color.g, color.b, color.a);
    }

    /// <summary>
    /// Looks for a direct match first, then searches each child's subtree depth-first, returning
    /// the first hit or null.
    /// </summary>
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        var result = aParent.Find(aName);

        if (result != null)
            return result;

        foreach (Transform child in aParent)
        {
            result = child.FindDeepChild(aName);

            if (result != null)
                return result;
        }

        return null;
    }


}
