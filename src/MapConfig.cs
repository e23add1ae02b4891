/*
 * Lists maps both as the serialized ShowMaps array and as a Maps dictionary keyed by prefab. Each
 * can be rebuilt from the other, and Unity does not serialize the Dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Config/MapConfig")]
public class MapConfig : ScriptableObject
{
    public Dictionary<string, MapInfo> Maps;
    public MapInfo[] ShowMaps;

    public void RefreshShowMaps()
    {
        // The array is rebuilt in the dictionary's enumeration order.
        ShowMaps = new MapInfo[Maps.Count];
        var index = 0;
        foreach (var item in Maps)
        {
            ShowMaps[index++] = item.Value;
        }
    }

    public Dictionary<string, MapInfo> GetMapDic()
    {
        // The dictionary is rebuilt only when it is null or empty. Dictionary.Add throws on a
        // duplicate prefab name.
        if (Maps == null || Maps.Count <= 0)
        {
            Maps = new Dictionary<string, MapInfo>();
            for (int i = 0; i < ShowMaps.Length; i++)
            {
                Maps.Add(ShowMaps[i].prefab, ShowMaps[i]);
            }
        }
        return Maps;
    }

    [System.Serializable]
    public class MapInfo
    {
        public string prefab;
        public string name;
        public List<ItemSpawn> items;
        public List<EnemyWave> enemyWaves;
    }
}
