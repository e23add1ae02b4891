using UnityEngine;

/// <summary>
/// AssetBundle 路径
/// </summary>
public static class PathTools
{
    /// <summary>
    /// 打包输出目录名。Unity 的主索引包与输出目录同名, 所以 GetAssetPath(BULD_PATH) 就是主索引包。
    /// </summary>
    public const string BULD_PATH = "AssetBundles";

    /// <summary>
    /// 包文件的完整路径: StreamingAssets/AssetBundles/包名
    /// </summary>
    public static string GetAssetPath(string bundleName)
    {
        return string.Format("{0}/{1}/{2}", Application.streamingAssetsPath, BULD_PATH, bundleName);
    }
}
