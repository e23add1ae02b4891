/*
 * Defines a UI panel placed on the top layer whose component and init hooks do nothing beyond the
 * base class.
 */
using System;
using FairyGUI;
using UniRx;
using UnityEngine;
using Spine.Unity;
using Random = UnityEngine.Random;

public class LoadingAD : UIBase
{
    public override void OnGetComp()
    {
        base.OnGetComp();
    }

    public override void Init()
    {
        base.Init();
    }


    public override UiLayerType GetUiLayer() {
        return UiLayerType.TopLayer;
    }
}
