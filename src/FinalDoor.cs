/*
 * Exit door that stays hidden until a chest opens, then moves to a walkable spot near that chest.
 * Start deactivates the object before registering for OnChestOpened, so the OnDisable triggered by
 * deactivation does not remove the new registration. The handler unregisters itself, so only the
 * first chest opened moves the door.
 */
using UnityEngine;

/// <summary>
/// 地图最后一个门
/// </summary>
public class FinalDoor : BasicDoor
{
    float dis = 5.0f;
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

    private void OnOpen(ChestData arg1, GameObject go)
    {
        vp_GlobalEvent<ChestData, GameObject>.Unregister("OnChestOpened", OnOpen);

        var navigation = PolyNav2D.current;
        if (navigation == null || !transform)
        {
            return;
        }
        var selfPos = go.transform.position;
        var heroPos = GameUtils.Hero.transform.position;
        var lastPos = heroPos + Vector3.left * dis;
        Vector3 newPos = lastPos;
        var isFind = false;
        // Candidates lie on the chest's horizontal line, from 10 units right (i = -5) to 8 units
        // left (i = 4) in steps of 2. The first one on the nav mesh and over 4 units from both
        // chest and hero is taken; if none qualifies, the last candidate is moved to the closest
        // nav edge point.
        for (int i = -5; i < 5; i++)
        {
            lastPos = selfPos + Vector3.left * i * 2;
            if (navigation.PointIsValid(lastPos) && Vector3.Distance(selfPos, lastPos) > 4 && Vector3.Distance(heroPos, lastPos) > 4)
            {
                newPos = lastPos;
                isFind = true;
                break;
            }
        }

        if (!isFind)
        {
            lastPos = navigation.GetCloserEdgePoint(lastPos);
            newPos = lastPos;
        }
        transform.position = newPos;
        gameObject.SetActive(true);
    }

    protected override void TriggerEvent()
    {
        if (isUpDoor && !GameUtils.GetModule<UIManager>().IsUIShow("ConfirmBox"))
        {
            GameUtils.BattleUi.ShowSwitchMapPanel(100.ToString(), (isok) =>
            {
                if (isok)
                {
                    isUpDoor = false;
                }
            });
        }
    }
}
