/*
 * Implements a door that hides itself at start and appears after a chest-opened event. Entering it
 * shows the next-tower prompt unless a ConfirmBox is up; confirming disables further prompts.
 */
using UnityEngine;

public class NextLevelDoor : BasicDoor
{
    float dis = 5;
    bool isUpDoor = true;
    protected override void Start()
    {
        base.Start();
        gameObject.SetActive(false);
        vp_GlobalEvent<ChestData, GameObject>.Register("OnChestOpened", OnOpen);
        isUpDoor = true;
    }
    private void OnDisable()
    {
        vp_GlobalEvent<ChestData, GameObject>.Unregister("OnChestOpened", OnOpen);
    }
    private void OnOpen(ChestData _data, GameObject _chest)
    {
        // Handles only the first chest opened, because it unregisters itself before showing the
        // door.
        vp_GlobalEvent<ChestData, GameObject>.Unregister("OnChestOpened", OnOpen);
        gameObject.SetActive(true);
    }
    protected override void TriggerEvent() {
        if (isUpDoor && !GameUtils.GetModule<UIManager>().IsUIShow("ConfirmBox"))
        {
            GameUtils.BattleUi.ShowNextTower("100", (bool isok) =>
            {
                if (isok)
                {
                    isUpDoor = false;
                }
            });
        }
    }
}
