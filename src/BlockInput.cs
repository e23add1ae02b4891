/*
 * Panel placed on the block layer; SwitchActive is its only action and just shows or hides the
 * main component.
 */
using FairyGUI;
using UniRx;
using UnityEngine;

public class BlockInput : UIBase
{
	//组件初始化
	public override void OnGetComp()
	{
		SetParameters(true, false, false, false, false, false, true, 0);
		base.OnGetComp ();
	}

	public override UiLayerType GetUiLayer()
	{
		return UiLayerType.BlockLayer;
	}

	public void SwitchActive(bool _active){
		this.mainComp.visible = _active;
	}
}
