/*
 * Shows a loading-layer panel with a random hint and a progress bar that fills over the configured
 * countdown, then closes it and broadcasts "OnVideoAdComplete". Init starts the per-frame
 * subscription in Show, and Uninit disposes it.
 */
using System;
using FairyGUI;
using UniRx;
using UnityEngine;

public class AdPanel : UIBase
{
    private GObject m_content;
    private GImage m_progress;

    private CompositeDisposable m_dispose;

    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Custom, "FairyGUI/Bg/adBg");

        base.OnGetComp();

        m_content = mainComp.GetChild("content");
        m_progress = mainComp.GetChild("progress").asImage;
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.LoadingLayer;
    }

    public override void Init()
    {
        base.Init();

        Show();
    }

    public override void Uninit()
    {
        base.Uninit();

        if (m_dispose != null)
        {
            m_dispose.Dispose();
        }
    }

    private void Show()
    {
        m_progress.fillAmount = 0f;

        var tips = CustomVars.Instance.AD_CONFIG.Hints;
        // Random.Range with ints excludes the upper bound, so the index stays within 0..Length-1;
        // Hints must not be empty.
        m_content.text = tips[UnityEngine.Random.Range(0, tips.Length)];

        var timer = 0f;

        m_dispose = new CompositeDisposable();
        Observable.EveryUpdate().Subscribe(_ =>
        {
            // Unscaled time keeps the bar moving whatever the time scale is; with CountDown 5, the
            // fill is 0.5 after 2.5 s.
            timer += Time.unscaledDeltaTime;
            m_progress.fillAmount = timer / CustomVars.Instance.AD_CONFIG.CountDown;

            if (timer >= CustomVars.Instance.AD_CONFIG.CountDown)
            {
                Close(10f);
                vp_GlobalEvent.Send("OnVideoAdComplete");
            }
        }).AddTo(m_dispose);
    }
}
