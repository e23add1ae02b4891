/*
 * Base class for popups on the middle UI layer. OnGetComp finds the close button, and SetData
 * wires that button to Close and stores a callback. OnPickup grants one of itemData's item, runs
 * the stored callback and then the subclass's OnPickups. Close removes the button wiring and
 * reports through closeCb.
 */
using CSV;
using FairyGUI;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public abstract class PopBase : UIBase
{

    public GObject CloseBtn;
    public Action closeCb;
    public Action animationEnd;
    public int isShow;
    protected CSV.Items.line itemData;

    protected Action dataCb;


    public override void OnGetComp()
    {
        base.OnGetComp();
        // The close button sits inside an "Instructions" component when the popup has one, and
        // otherwise directly on the main component as "closeBtn". CloseBtn stays null if neither
        // exists, and the later null checks skip it.
        GObject childOld = mainComp.GetChild("Instructions");
        if (childOld != null)
        {
            CloseBtn = childOld.asCom.GetChild("CloseBtn");
        }
        else
        {
            CloseBtn = mainComp.GetChild("closeBtn");
        }

    }



    public override void Init()
    {
        base.Init();

    }

    public virtual void SetData(object _data, Action _cb = null)
    {
        // isShow is 0 while the popup is open and 1 after Close, so animationEnd runs on every
        // SetData call where it is set.
        isShow = 0;
        if (animationEnd != null && isShow == 0)
            animationEnd();
        if (CloseBtn != null)
        {
            CloseBtn.onClick.Add(OnCloseBtnClick);
        }

        dataCb = _cb;
    }

    public override void Uninit()
    {
        base.Uninit();
    }

    public void OnPickup()
    {
        GameUtils.ItemMgr.AddItem((int)itemData.id, 1);
        if (dataCb != null)
        {
            dataCb();
        }

        OnPickups();

    }

    public abstract void OnPickups();

    private void OnCloseBtnClick()
    {
        this.Close();
    }

    public void Close(bool ain = true)
    {
        base.Close();
        isShow = 1;
        GameUtils.PlayAudio("btnClick");
        if (CloseBtn != null)
        {
            CloseBtn.onClick.Remove(OnCloseBtnClick);

        }
        if (closeCb != null)
            closeCb();
    }
    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.MiddleLayer;
    }
}
