/*
 * Holds a list extension that shuffles the list in place using UnityEngine.Random.
 */
using System.Collections.Generic;

public static class Utilitys
{
    /// <summary>
    /// 原地打乱列表 (Fisher-Yates, 用 UnityEngine.Random)
    /// </summary>
    public static void RandomizeList<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // The int Range leaves out its max, so j runs from 0 to i inclusive and an element may
            // stay put; at i = 1, j is 0 or 1.
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
