/*
 * Removes its game object after a delay by hiding it, returning it to a pool, destroying it, or
 * leaving it alone. Destroy stores the delay and type, then either acts at once or schedules
 * DestroyAct through the shared Timer. The handle is kept in m_timerProc so StopDestroy can cancel
 * the pending callback. With autoDestroy set, OnEnable cancels and restarts the countdown using
 * the stored settings; OnDestroy cancels it too.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


public class DestroyAsset : MonoBehaviour
{
    public bool autoDestroy;

    [HideInInspector]
    public DestroyType m_destroyType = DestroyType.Destroy;

    [HideInInspector]
    public float destroyTimer = 1f;

    void OnEnable()
    {
        if (autoDestroy)
        {
            // Cancelling first matters because Wait overwrites m_timerProc, so a pending earlier
            // timer would otherwise still fire with its handle lost.
            StopDestroy();
            Destroy(destroyTimer, null, m_destroyType);
        }
    }

    public void Destroy(float _time = 20f, Action _finishAct = null, DestroyType _type = DestroyType.Destroy)
    {
        // Stored so a later OnEnable with autoDestroy reuses this delay and type.
        destroyTimer = _time;
        m_destroyType = _type;

        // Zero runs the callback and destroy at once; any other value, negative too, goes through
        // the timer.
        if (_time == 0)
        {
            if (_finishAct != null)
            {
                _finishAct();
            }

            DestroyAct();
        }
        else
        {
            Wait(_time, _finishAct);
        }
    }

    void Wait(float _time, Action _finishAct = null)
    {
        // The returned handle lets StopDestroy remove the callback before it fires.
        m_timerProc = Timer.Instance.Add(_time, 0, () =>
        {
            if (_finishAct != null)
            {
                _finishAct();
            }

            DestroyAct();
        });
    }

    public void StopDestroy()
    {
        if (m_timerProc != null)
        {
            Timer.Instance.Remove(m_timerProc);
            // Cleared so a repeated StopDestroy does nothing.
            m_timerProc = null;
        }
    }

    void OnDestroy()
    {
        StopDestroy();
    }

    void DestroyAct()
    {
        switch (m_destroyType)
        {
            case DestroyType.Hide:
            {
                // With autoDestroy set, reactivating the object runs OnEnable and starts a new
                // countdown.
                gameObject.SetActive(false);
            }
                break;
            case DestroyType.Despawn:
            {
                PathologicalGames.SpawnPool temp;
                // Despawns only when the Prefab pool exists, knows this prefab name without
                // "(Clone)", and has this transform spawned; otherwise nothing happens.
                if (PathologicalGames.PoolManager.Pools.TryGetValue(GameUtils.GetPoolName(PoolType.Prefab), out temp)
                    && temp != null && temp.prefabs.ContainsKey(MathTool.RemoveCloneString(transform.name)) && temp.IsSpawned(transform))
                {
                    temp.Despawn(transform);
                }
            }
                break;
            case DestroyType.Destroy:
            {
                Object.Destroy(gameObject);
            }
                break;
            // UiDispose leaves the object as it is.
            case DestroyType.UiDispose:
                break;
            // Any unlisted value falls back to destroying the object.
            default:
            {
                Object.Destroy(gameObject);
            }
                break;
        }
    }

    public enum DestroyType
    {
        Hide = 0,
        Despawn,
        Destroy,
        UiDispose,
    }
    /// <summary>
    /// Null until Wait runs and again after StopDestroy.
    /// </summary>
    private object m_timerProc;
}
