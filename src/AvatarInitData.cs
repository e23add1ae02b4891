/*
 * Walks the avatars array and calls Initialize on each Avatar found on each listed GameObject or
 * its children. It then finishes the state within the same OnEnter call, so the work runs once per
 * state entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/Avatar")]
public class AvatarInitData : FsmStateAction
{
    [ArrayEditor(VariableType.GameObject)]
    public FsmArray avatars;

    public override void OnEnter()
    {
        // Null entries are skipped. Inactive child avatars are included as well.
        for (int i = 0; i <avatars.Length; i++)
        {
            object obj = avatars.Get(i);
            if (obj != null)
            {
                Avatar[] avatarlist = (obj as GameObject).GetComponentsInChildren<Avatar>(true);
                for(int j = 0; j < avatarlist.Length; j++)
                {
                    avatarlist[j].Initialize();
                }
            }
        }
        Finish();
    }
}
