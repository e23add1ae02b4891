/*
 * Serializable activity setting holding one integer count, labelled by an inspector header.
 */
using UnityEngine;

[System.Serializable]
public struct ActivityConfig
{
    [Header("稻草人掉落次数")] public int StrawNum;
}
