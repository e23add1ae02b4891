/*
 * Boss intro banner: Play writes the enemy name's toGetPinying entries into five slots, plays
 * "out", then runs the callback and loops "loop" endlessly.
 */
using FairyGUI;
using System;
using UniRx;
using UnityEngine;

public class BOSSAppearance :UIBase
{
	Transition outAin;
	Transition loopAin;

	public override UiLayerType GetUiLayer()
	{
		return UiLayerType.MiddleLayer;
	}

	//组件初始化
	public override void OnGetComp()
	{
		SetParameters(true, true, false, false, false, false, false, 0);
		outAin = mainComp.GetTransition("out");
		loopAin = mainComp.GetTransition("loop");
	}

	public void Play(int id,Action backl)
	{
		var ns = StringTool.toGetPinying(CSV.EnemAttr.getline(id).Name);
		// Children 1 to 5 take the entries in order; surplus entries are dropped, and a slot with
		// no entry is blanked.
		for (int i = 1; i < 6; i++)
		{
			var ss = mainComp.GetChild(StringTool.toString(i));
			ss.text = ns.Count >= i ? ns[i - 1] : string.Empty;
		}
		outAin.Play(() =>
		{
			backl();
			loopPlay();
		});
	}

	public void loopPlay()
	{
		loopAin.Play(-1);
	}
}
