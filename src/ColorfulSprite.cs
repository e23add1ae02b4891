using UnityEngine;

/// <summary>
/// 给精英/王子怪的骨骼换色 (EnemAttr 的 Color 参数), 回收时恢复默认颜色。
/// The colour itself is drawn by a shader; here the parameters are kept (Params).
/// </summary>
public class ColorfulSprite : MonoBehaviour
{
    /// <summary>
    /// 当前颜色参数, 没有换色时为 null
    /// </summary>
    public float[] Params { get; private set; }

    public void SetData(float[] colorParams)
    {
        Params = colorParams;
    }

    /// <summary>
    /// 恢复默认颜色
    /// </summary>
    public void Restore()
    {
        Params = null;
    }
}
