/*
 * When the player enters, the door opens ChapterUI for this chapter. SetUnlockStatus toggles the
 * BoxCollider2D, and with the collider off no trigger fires, so a locked door stays inert.
 */
using UnityEngine;

/// <summary>
/// 地图章节传送门
/// </summary>
public class ChapterDoor : BasicDoor
{
    public int chapter = 0;

    protected override void TriggerEvent()
    {
        GameUtils.UiMgr.LoadUI<ChapterUI>(ui => ui.InitData(chapter));
    }

    public void SetUnlockStatus(bool unlock)
    {
        if (unlock)
        {
            transform.GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            transform.GetComponent<BoxCollider2D>().enabled = false;
        }
    }
}
