/*
 * Plain class with no base type or members, carrying only a PlayMaker action category.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class GuidOverAction
{
}
