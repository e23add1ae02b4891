/*
 * Serializable data classes describe the pieces of an attack setup: blur and flash event payloads,
 * hit-break, release, screen shock, time scale, rotation, camera focus, endure, audio, move,
 * damage, break, HP-threshold and player-tracking settings. They hold values only and have no
 * behaviour. Some nest others: AttackArgs carries ShockArgs and TimeScaleArgs, and ReleaseArgs
 * embeds the ParabolaMotionArgs struct.
 */
using UnityEngine;
using System;
[Serializable]
public class BlurEventArgs : EventArgs
{
    /// <summary>
    /// The constructor copies its times argument into this readonly field, so the value can't
    /// change once the event object exists.
    /// </summary>
    public readonly float time;
    public BlurEventArgs(float times)
    {
        time = times;
    }
}

[Serializable]
public class FlashEventArgs : EventArgs
{
    /// <summary>
    /// Built the same way as BlurEventArgs: the constructor argument is copied into a readonly
    /// field.
    /// </summary>
    public readonly float time;
    public FlashEventArgs(float times)
    {
        time = times;
    }
}
/// <summary>
/// 攻击中断框变化数据
/// </summary>
[Serializable]
public class HitBreakArgs
{
    public int layer;
    public string animationName;
}

[Serializable]
public class ReleaseArgs
{
    public MotionType type;
    public bool trackPlayer;
    public ParabolaMotionArgs motion;
    /// <summary>
    /// This array is left null until it is assigned or filled by serialization.
    /// </summary>
    public ReleaseObjectArgs[] objects;
}

[Serializable]
public class ShockArgs
{
    public bool takeOnAttack;
    public float valueX;
    public float valueY;
    public float interval;
    public int count;
}

[Serializable]
public class TimeScaleArgs
{
    public bool takeOnAttack;
    public float scale;
    public float duration;
}

[Serializable]
public class RotateArgs
{
    public float value;
    public float interval;
    public int count;
}

[Serializable]
public class FocusArgs
{
    public float moveSpeed;
    public float enterSpeed;
    public float cameraSize;
    public float stayTime;
    public float quitSpeed;
}

[Serializable]

public class BlurArgs
{
    public float time;
}
[Serializable]
public class FlashArgs
{
    public float time;
}
[Serializable]

public class EndureArgs
{
    public int addWeight;
}

[Serializable]
public class AudioArgs
{
    public string audioName;
}

[Serializable]
public class MoveArgs
{
    public float time;
    public float scale;
}

/// <summary>
/// 攻击数据
/// </summary>
[Serializable]
public class AttackArgs
{
    public int damage;
    /// <summary>
    /// damageCoef, depthUp and depthDown default to 1 rather than 0; the other numeric fields start
    /// at 0.
    /// </summary>
    public float damageCoef = 1f;
    public float damageAdd;
    public int force;
    public BeatenAnimation BeatenAnimation;
    public int buffIndex;
    /// <summary>
    /// The shock and timeScale sub-settings are class references, so they may be null unless they
    /// are assigned or filled by serialization.
    /// </summary>
    public ShockArgs shock;
    public TimeScaleArgs timeScale;
    public int AnimationId;
    public float depthUp = 1f;
    public float depthDown = 1f;
}

[Serializable]

public class BreakArgs
{
    public string animationName;
}

[Serializable]

public class HpArgs
{
    /// <summary>
    /// The Range attribute only limits the Inspector slider to 0 through 1. Values set from code
    /// are not clamped.
    /// </summary>
    [Range(0, 1)]
    public float lessThanPercent;
    public int count;
    public float moveDuration;
    public float offset;
}

[Serializable]

public class TrackPlayerArgs
{
    public bool trackPlayer;
    /// <summary>
    /// In the Inspector this keeps trackSpeed between -10 and -1. Code can still assign any value.
    /// </summary>
    [Range(-10, -1)]
    public float trackSpeed;
    public float arriveX;
}
