using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 切换场景时的加载设置; also the script of the "Loading" scene, which goes on to GlobalConfig.NextScene.
/// </summary>
public class Loading : MonoBehaviour
{
    /// <summary>
    /// 下一次加载时是否回收内存 (GC 和卸载无用资源)。进入营地或塔层前置为 true。
    /// </summary>
    public static bool ExecuteGC;

    void Start()
    {
        if (ExecuteGC)
        {
            ExecuteGC = false;
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }
        SceneManager.LoadScene(GlobalConfig.NextScene);
    }
}
