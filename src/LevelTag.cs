/*
 * A floating label that, on Start, shrinks its UI panel to world scale and writes Name into the
 * title and Explain into the "explain" child.
 */
using UnityEngine;
using FairyGUI;

public class LevelTag : MonoBehaviour
{
    public UIPanel m_uiPanel;

    public string Name;
    public string Explain;
    void Start()
    {
        m_uiPanel.transform.localScale = Vector3.one * 0.012f;

        var mui = m_uiPanel.ui.asLabel;

        var b = mui.GetChild("explain");

        mui.title = Name;
        b.text = Explain;
    }
}
