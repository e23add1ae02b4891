/*
 * A scarecrow that shows its dragon-boat variant while DragonBoat activity data exists and the
 * plain variant otherwise. While the boat is active, its label shows the saved drop count over the
 * configured StrawNum. Other code fetches the instance through the "GetStraw" event.
 */
using CSV;
using FairyGUI;
using UnityEngine;

/// <summary>
/// 稻草人
/// </summary>
public class StrawPeople : MonoBehaviour
{
    public UIPanel m_uiPanel;

    public GameObject m_dragonboat;
    public GameObject m_daocaoren;
    void Awake()
    {
        vp_GlobalEventReturn<StrawPeople>.Register("GetStraw", GetSelf);

        // OpenState runs in Awake so that Start's activeInHierarchy check sees the variant already
        // chosen.
        OpenState();
    }
    void Start()
    {
        if (m_dragonboat.activeInHierarchy)
        {
            m_uiPanel.transform.localScale = Vector3.one * 0.012f;

            m_uiPanel.gameObject.layer = 19;

            var mui = m_uiPanel.ui.asLabel;

            // Writes the count as white rich text, for example "3/10" for three drops out of a
            // StrawNum of 10.
            mui.title = string.Format("[size=27][color=#FFFFFF]{0}[/color]/[color=#FFFFFF]{1}[/color][/size]",
                DragonBoatSave.Loads().dropnum, CustomVars.Instance.ACTIVITY_CONFIG.StrawNum);

            mui.GetChild("n1").visible = false;

        }

    }
    void OnDestroy()
    {
        vp_GlobalEventReturn<StrawPeople>.Unregister("GetStraw", GetSelf);
    }
    /// <summary>
    /// The choice depends only on whether GetActivityData returns data for DragonBoat.
    /// </summary>
    private void OpenState()
    {
        if (GameUtils.GetModule<ActivityManager>().GetActivityData(ActivitySpace.Activitys.DragonBoat) != null)
        {
            GameUtils.setActive(m_dragonboat, true);

            GameUtils.setActive(m_daocaoren, false);
        }
        else
        {
            GameUtils.setActive(m_dragonboat, false);

            GameUtils.setActive(m_daocaoren, true);
        }
    }

    private StrawPeople GetSelf()
    {
        return this;
    }
}
