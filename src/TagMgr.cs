/*
 * Shared string constants naming object tags, so code compares and assigns tags through a single
 * spelling per tag.
 */
using UnityEngine;

public static class TagMgr {
    public static readonly string Monsters = "Monsters";
    public static readonly string Player = "Player";
    public static readonly string Item = "Item";
    public static readonly string Trap = "Trap";
    public static readonly string DropItem = "DropItem";
    public static readonly string Pet = "Pet";
    public static readonly string Npc = "Npc";
    public static readonly string PlayerRelease = "PlayerRelease";
}
