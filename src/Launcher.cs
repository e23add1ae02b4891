/*
 * Runs once before the first scene loads: caps the frame rate at 60, keeps the screen awake,
 * starts UniRx's dispatcher and loads CustomVars.
 */
using UnityEngine;

/// <summary>
/// 启动时调用，用于挂载常驻物体
/// </summary>
public class Launcher : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        UniRx.MainThreadDispatcher.Initialize();
        CustomVars.Instance = Resources.Load<CustomVars>("CustomVars");
    }
}
