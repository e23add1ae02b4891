/*
 * Picks a visual quality tier, applies it to camera filters, ambient map effects and render
 * resolution, and lowers it when the measured frame rate is poor. Awake reads saved settings and
 * captures the native resolution, then chooses a tier from hardware and applies it with
 * SetAllEfflevel followed by SetRender. SetAllEfflevel fans the tier out to SetEffects and
 * SetCamFilter, then notifies the setEfflevels delegate. UpdateEffShow and UpdateTowerEffShow show
 * one effect picked from a table row and then hide it again below the top tier. Update samples the
 * frame rate each second and can force the lowest tier; InRoom re-tiers from that average.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Colorful;
using Object = UnityEngine.Object;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Rendering;

public class EffectsMgr : MonoBehaviour
{
	public static EffectsMgr ins;

	/// <summary>
	/// Slot 1 is the rain object and is toggled only through SwitchRainActive; slots 0 and 2 to 7
	/// are shown directly by the effect switches.
	/// </summary>
	public List<GameObject> m_arrEff;

	private string m_curMapId;

	private CameraFollow m_cam;

	public EffectsMgr.AllEfflevel m_AllEfflevel;

	public EffectsMgr.Efflevel m_EffLevel;

	public EffectsMgr.RenderLevel m_RenderLevel;

	public EffectsMgr.CamFilter m_CamFilter;

	private Coroutine m_rainCo;

	private bool m_canRain;

	public TVVignette m_TVVignette;

	public Sharpen m_Sharpen;

	public Colorful.BilateralGaussianBlur m_BilateralGaussianBlur;

	public SmartSaturation m_SmartSaturation;

	public ContrastGain m_ContrastGain;

	public BrightnessContrastGamma m_BrightnessContrastGamma;

	public Colorful.LookupFilter3D m_lookupFilter3d;

	public MyDepthOfField[] m_depthOfFields;

	public EffectsMgr.SetEfflevels setEfflevels;

	public int w;

	public int h;

	public int width;

	public int height;

	private EffectsMgr.AllEfflevel curLevel = (EffectsMgr.AllEfflevel)(-1);

	/// <summary>
	/// Defaults to RenderLevel.ALL, so a first SetRender(ALL) returns early and leaves the
	/// resolution untouched.
	/// </summary>
	private EffectsMgr.RenderLevel upreL;

	private float t;

	private Action HandheldsCallBack;

	private bool isStr = true;

	private float timePassed;

	private int m_FrameCount;

	private float m_FPS;

	private float fpsMeasuringDelta = 1f;

	private int curSamplingInterval;

	private int SamplingInterval = 1;

	private int SamplingNum = 5;

	private List<float> SamplingBag = new List<float>();

	public float average;

	public void Awake()
	{
		EffectsMgr.ins = this;
		// Binding the empty SetEfflevel gives the delegate a target, so the call in SetAllEfflevel
		// has something to invoke even with no other listener.
		this.setEfflevels = new EffectsMgr.SetEfflevels(this.SetEfflevel);
		this.m_cam = base.GetComponent<CameraFollow>();
		this.m_EffLevel = (EffectsMgr.Efflevel)Singleton<SaveManager>.Instance.GetSaveKey(SaveManager.SaveKey.CamEffSwitch, 0);
		this.m_RenderLevel = (EffectsMgr.RenderLevel)Singleton<SaveManager>.Instance.GetSaveKey(SaveManager.SaveKey.RenderSwitch, 0);
		this.m_CamFilter = (EffectsMgr.CamFilter)Singleton<SaveManager>.Instance.GetSaveKey(SaveManager.SaveKey.CamFilter, 0);
		this.m_AllEfflevel = (EffectsMgr.AllEfflevel)Singleton<SaveManager>.Instance.GetSaveKey(SaveManager.SaveKey.AllEfflevel, 0);
		this.initRender();
		this.SwitchDepthOfField(false);
		// Memory and frequency are divided by 1024 to get rough GB and GHz. For example, 4096 MB
		// of RAM and 3000 MHz give 4 and about 2.93, and 2.93 is below 4, so the tier is level_2.
		float num = (float)SystemInfo.systemMemorySize / 1024f;
		float num2 = (float)SystemInfo.processorCount;
		float num3 = (float)SystemInfo.graphicsMemorySize / 1024f;
		float num4 = (float)SystemInfo.processorFrequency / 1024f;
		// The hardware check replaces the saved tier read above, and SetAllEfflevel then
		// overwrites the effect, filter and render levels from it.
		if (num <= 3f || num4 < 4f)
		{
			this.m_AllEfflevel = EffectsMgr.AllEfflevel.level_2;
		}
		else if (num >= 6f && num3 >= 4f && num4 >= 4f && num2 >= 8f)
		{
			this.m_AllEfflevel = EffectsMgr.AllEfflevel.ALL;
		}
		else
		{
			this.m_AllEfflevel = EffectsMgr.AllEfflevel.level_1;
		}
		// This must run before SetRender so that m_RenderLevel already holds the value derived
		// from the tier.
		this.SetAllEfflevel(this.m_AllEfflevel);
		this.SetRender(this.m_RenderLevel);
		this.timePassed = 0f;
	}

	public void SetEfflevel(EffectsMgr.AllEfflevel level)
	{
	}

	public void SetAllEfflevel(EffectsMgr.AllEfflevel level)
	{
		// curLevel starts outside the valid tiers, so only a repeat call with the current tier
		// returns here without saving, logging or applying any settings.
		if (this.curLevel == level)
		{
			return;
		}
		this.curLevel = level;
		this.m_AllEfflevel = level;
		Singleton<SaveManager>.Instance.SetSaveKey(SaveManager.SaveKey.AllEfflevel, (int)level);
		debug.log(new object[]
		{
			"eff级别: ",
			(int)level
		});
		// Each overall tier maps onto the same-named render, effect and filter levels.
		// SetAllEfflevel never picks RenderLevel.level_3 or level_4.
		switch (level)
		{
		case EffectsMgr.AllEfflevel.ALL:
			this.m_RenderLevel = EffectsMgr.RenderLevel.ALL;
			this.m_EffLevel = EffectsMgr.Efflevel.ALL;
			this.m_CamFilter = EffectsMgr.CamFilter.ALL;
			break;
		case EffectsMgr.AllEfflevel.level_1:
			this.m_RenderLevel = EffectsMgr.RenderLevel.level_1;
			this.m_EffLevel = EffectsMgr.Efflevel.level_1;
			this.m_CamFilter = EffectsMgr.CamFilter.level_1;
			break;
		case EffectsMgr.AllEfflevel.level_2:
			this.m_RenderLevel = EffectsMgr.RenderLevel.level_2;
			this.m_EffLevel = EffectsMgr.Efflevel.level_2;
			this.m_CamFilter = EffectsMgr.CamFilter.level_2;
			break;
		}
		this.SetEffects(this.m_EffLevel);
		this.SetCamFilter(this.m_CamFilter);
		// Listeners run after effects and filters are applied, so they see the new state.
		debug.tryCatch(delegate
		{
			this.setEfflevels(level);
		}, null, null);
	}

	public void SetCamFilter(EffectsMgr.CamFilter filterLevel)
	{
		Singleton<SaveManager>.Instance.SetSaveKey(SaveManager.SaveKey.CamFilter, (int)filterLevel);
		// Only the ALL level enables the lookup filter and vignette; both lower levels turn them
		// off.
		switch (filterLevel)
		{
		case EffectsMgr.CamFilter.ALL:
			this.m_lookupFilter3d.enabled = true;
			this.m_TVVignette.enabled = true;
			break;
		case EffectsMgr.CamFilter.level_1:
			this.m_lookupFilter3d.enabled = false;
			this.m_TVVignette.enabled = false;
			break;
		case EffectsMgr.CamFilter.level_2:
			this.m_lookupFilter3d.enabled = false;
			this.m_TVVignette.enabled = false;
			break;
		}
	}

	public void SetEffects(EffectsMgr.Efflevel efflevel)
	{
		this.m_EffLevel = efflevel;
		Singleton<SaveManager>.Instance.SetSaveKey(SaveManager.SaveKey.CamEffSwitch, (int)this.m_EffLevel);
		// Rebuilds the ambient effect from the remembered map id. Before any map is set, the id is
		// null and all effects are simply hidden.
		this.UpdateEffShow(this.m_curMapId);
	}

	private void close(EffectsMgr.Efflevel efflevel)
	{
		// Under level_1 and level_2, everything the effect switch just enabled is hidden again, so
		// the chosen effect stays visible only under ALL.
		switch (efflevel)
		{
		case EffectsMgr.Efflevel.level_1:
			this.m_arrEff[0].SetActive(false);
			for (int i = 2; i < this.m_arrEff.Count; i++)
			{
				this.m_arrEff[i].SetActive(false);
			}
			this.SwitchRainActive(false);
			break;
		case EffectsMgr.Efflevel.level_2:
			this.m_arrEff[0].SetActive(false);
			this.SwitchRainActive(false);
			for (int j = 2; j < this.m_arrEff.Count; j++)
			{
				this.m_arrEff[j].SetActive(false);
			}
			break;
		}
	}

	public void UpdateEffShow(string mapid)
	{
		for (int i = 0; i < this.m_arrEff.Count; i++)
		{
			this.m_arrEff[i].SetActive(false);
		}
		this.SwitchRainActive(false);
		if (string.IsNullOrEmpty(mapid))
		{
			return;
		}
		// The map id is stored only when non-empty, so an empty call hides effects but keeps the
		// previous id for later SetEffects calls.
		this.m_curMapId = mapid;
		CSV.Maps.line line = CSV.Maps.getline(mapid);
		CSV.ArrayInt effectName = line.effectName;
		int num = 0;
		// Table values are 1-based. A single entry 3 gives index 2, so m_arrEff[2] is shown. With
		// several entries one is chosen uniformly: [2,5] gives rain or slot 4.
		if (effectName.Count == 1)
		{
			num = effectName[0] - 1;
		}
		else
		{
			num = UnityEngine.Random.Range(0, effectName.Count);
			num = MathTool.toInt(effectName[num]) - 1;
		}
		// Index 1 goes through SwitchRainActive because rain also needs the battle background and
		// the splash coroutine. Indexes outside 0 to 7 match no case and show nothing.
		switch (num)
		{
		case 0:
			this.m_arrEff[num].SetActive(true);
			break;
		case 1:
			this.SwitchRainActive(true);
			break;
		case 2:
			this.m_arrEff[num].SetActive(true);
			break;
		case 3:
			this.m_arrEff[num].SetActive(true);
			break;
		case 4:
			this.m_arrEff[num].SetActive(true);
			break;
		case 5:
			this.m_arrEff[num].SetActive(true);
			break;
		case 6:
			this.m_arrEff[num].SetActive(true);
			break;
		case 7:
			this.m_arrEff[num].SetActive(true);
			break;
		}
		this.close(this.m_EffLevel);
	}

	public void UpdateTowerEffShow(string bufid)
	{
		for (int i = 0; i < this.m_arrEff.Count; i++)
		{
			this.m_arrEff[i].SetActive(false);
		}
		this.SwitchRainActive(false);
		if (string.IsNullOrEmpty(bufid))
		{
			return;
		}
		// Uses the same selection as UpdateEffShow but reads the buff row and does not update
		// m_curMapId.
		CSV.BuffInfo.line line = CSV.BuffInfo.getline(bufid);
		CSV.ArrayInt effect = line.effect;
		int num = 0;
		if (effect.Count == 1)
		{
			num = effect[0] - 1;
		}
		else
		{
			num = UnityEngine.Random.Range(0, effect.Count);
			num = MathTool.toInt(effect[num]) - 1;
		}
		switch (num)
		{
		case 0:
			this.m_arrEff[num].SetActive(true);
			break;
		case 1:
			this.SwitchRainActive(true);
			break;
		case 2:
			this.m_arrEff[num].SetActive(true);
			break;
		case 3:
			this.m_arrEff[num].SetActive(true);
			break;
		case 4:
			this.m_arrEff[num].SetActive(true);
			break;
		case 5:
			this.m_arrEff[num].SetActive(true);
			break;
		case 6:
			this.m_arrEff[num].SetActive(true);
			break;
		case 7:
			this.m_arrEff[num].SetActive(true);
			break;
		}
		this.close(this.m_EffLevel);
	}

	public void SetRender(EffectsMgr.RenderLevel _level)
	{
		if (this.upreL == _level)
		{
			return;
		}
		this.upreL = _level;
		this.initRender();
		// The saved value is the unclamped level. With w=1920 and h=1080, level_2 gives a factor
		// of 1-0.4=0.6 and a size of 1152x648. ALL (0) is clamped to 1, giving 0.8, and level_4
		// gives 0.2.
		int num = (int)_level;
		Singleton<SaveManager>.Instance.SetSaveKey(SaveManager.SaveKey.RenderSwitch, num);
		num = Mathf.Clamp(num, 1, 5);
		this.width = (int)((float)this.w * (1f - 0.2f * (float)num));
		this.height = (int)((float)this.h * (1f - 0.2f * (float)num));
		debug.log(new object[]
		{
			this.width,
			this.height
		});
		// Only the computed height is passed on to UnGfx.SetResolution.
		UnGfx.SetResolution(this.height, true);
	}

	public void initRender()
	{
		// The isStr flag captures the screen size once, so each later scale is taken from that
		// first size rather than compounding on an already reduced one.
		if (this.isStr)
		{
			this.isStr = false;
			this.w = Screen.currentResolution.width;
			this.h = Screen.currentResolution.height;
		}
	}

	public void SwitchRainActive(bool _active)
	{
		// Without a battle UI, nothing is changed, including the rain object and the coroutine.
		if (GameUtils.BattleUi == null)
		{
			return;
		}
		GameUtils.BattleUi.SwitchRainBg(_active);
		this.m_arrEff[1].SetActive(_active);
		this.m_canRain = _active;
		if (_active)
		{
			// The stored handle keeps repeated activations from starting a second splash
			// coroutine. Clearing it on stop lets the next activation start a fresh one.
			if (this.m_rainCo == null)
			{
				this.m_rainCo = base.StartCoroutine(this.RainDropGroundEffect());
			}
		}
		else if (this.m_rainCo != null)
		{
			base.StopCoroutine(this.m_rainCo);
			this.m_rainCo = null;
		}
	}

	private IEnumerator RainDropGroundEffect()
	{
		while (this.m_canRain)
		{
			// The loop bound is re-rolled on each check, so each pass spawns at least one and at
			// most three splashes, then waits 0.1 to 0.3 seconds.
			for (int i = 0; i < UnityEngine.Random.Range(1, 4); i++)
			{
				PathologicalGames.PoolManager.Pools[GameUtils.GetPoolName(PoolType.Prefab)].Spawn("RainHitGround", this.GetRandomPosInCamera(), new Quaternion(-90f, 0f, 0f, 1f));
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
		}
		yield break;
	}

	private Vector3 GetRandomPosInCamera()
	{
		// The bounds form a rectangle centred on the camera transform, with half-extents CameraX
		// and CameraY, at z=0.
		float num = this.m_cam.Trans.position.x - this.m_cam.CameraX;
		float num2 = this.m_cam.Trans.position.x + this.m_cam.CameraX;
		float num3 = this.m_cam.Trans.position.y + this.m_cam.CameraY;
		float num4 = this.m_cam.Trans.position.y - this.m_cam.CameraY;
		return new Vector3(UnityEngine.Random.Range(num, num2), UnityEngine.Random.Range(num3, num4), 0f);
	}

	public void SwitchDepthOfField(bool _active)
	{
		for (int i = 0; i < this.m_depthOfFields.Length; i++)
		{
			this.m_depthOfFields[i].enabled = _active;
		}
	}

	public void Handhelds(float time, Action callback)
	{
		this.t = time;
		this.HandheldsCallBack = callback;
	}

	private void UpHandheld()
	{
	}

	private void Update()
	{
		this.UpHandheld();
		this.CountFPS();
	}

	private void CountFPS()
	{
		this.m_FrameCount++;
		this.timePassed += Time.deltaTime;
		// Each window lasts fpsMeasuringDelta seconds, and its frame count divided by its elapsed
		// time is one FPS sample. With SamplingInterval at 1, every window is sampled.
		if (this.timePassed > this.fpsMeasuringDelta)
		{
			this.curSamplingInterval++;
			if (this.curSamplingInterval >= this.SamplingInterval)
			{
				this.m_FPS = (float)this.m_FrameCount / this.timePassed;
				this.curSamplingInterval = 0;
				this.SamplingBag.Add((float)MathTool.toInt(this.m_FPS));
				// Every five samples are averaged and blended with the previous average. Samples
				// 28, 30, 32, 26 and 24 give a mean of 28; with no prior average this becomes 28,
				// which is under 30 and forces level_2. A later mean of 40 would give
				// (28+40)/2=34.
				if (this.SamplingBag.Count >= this.SamplingNum)
				{
					float num = 0f;
					for (int i = 0; i < this.SamplingBag.Count; i++)
					{
						num += this.SamplingBag[i];
					}
					num /= (float)this.SamplingBag.Count;
					if (this.average == 0f)
					{
						this.average = num;
					}
					else
					{
						this.average = (this.average + num) / 2f;
					}
					// This path only lowers the tier, and repeats at the current tier are ignored
					// by SetAllEfflevel.
					if (this.average < 30f)
					{
						this.SetAllEfflevel(EffectsMgr.AllEfflevel.level_2);
					}
					this.SamplingBag.Clear();
				}
			}
			this.timePassed = 0f;
			this.m_FrameCount = 0;
		}
	}

	public void InRoom()
	{
		this.AverageSetEfflevel();
		this.SetRender(this.m_RenderLevel);
	}

	public void AverageSetEfflevel()
	{
		// Zero means nothing has been measured since the last reset, so the current tier is kept.
		if (this.average <= 0f)
		{
			return;
		}
		// For example, an average of 35 falls in the (20, 40] band and gives level_1. Above 40
		// restores ALL.
		if (this.average <= 20f)
		{
			this.SetAllEfflevel(EffectsMgr.AllEfflevel.level_2);
		}
		else if (this.average <= 40f)
		{
			this.SetAllEfflevel(EffectsMgr.AllEfflevel.level_1);
		}
		else
		{
			this.SetAllEfflevel(EffectsMgr.AllEfflevel.ALL);
		}
		// Resetting to zero makes CountFPS start its next average fresh instead of blending with
		// this one.
		this.average = 0f;
	}

	public float ItemAutoInBagEff
	{
		get
		{
			// Items scale by 1 at ALL, 0.5 at level_1 and 0 at level_2.
			switch (this.m_AllEfflevel)
			{
			case EffectsMgr.AllEfflevel.ALL:
				return 1f;
			case EffectsMgr.AllEfflevel.level_1:
				return 0.5f;
			case EffectsMgr.AllEfflevel.level_2:
				return 0f;
			default:
				return 0f;
			}
		}
	}

	public bool ShowAnimUI
	{
		get
		{
			switch (this.m_AllEfflevel)
			{
			case EffectsMgr.AllEfflevel.ALL:
				return true;
			case EffectsMgr.AllEfflevel.level_1:
				return false;
			case EffectsMgr.AllEfflevel.level_2:
				return false;
			default:
				return false;
			}
		}
	}

	public float UILoadingTime
	{
		get
		{
			switch (this.m_AllEfflevel)
			{
			case EffectsMgr.AllEfflevel.ALL:
				return 0f;
			case EffectsMgr.AllEfflevel.level_1:
				return 0f;
			case EffectsMgr.AllEfflevel.level_2:
				return 0f;
			default:
				return 0f;
			}
		}
	}

	public bool ShowAnimBar
	{
		get
		{
			switch (this.m_AllEfflevel)
			{
			case EffectsMgr.AllEfflevel.ALL:
				return true;
			case EffectsMgr.AllEfflevel.level_1:
				return true;
			case EffectsMgr.AllEfflevel.level_2:
				return false;
			default:
				return false;
			}
		}
	}

	public int RoomGCNum
	{
		get
		{
			// Returns 1 only for a value outside the three defined tiers.
			switch (this.m_AllEfflevel)
			{
			case EffectsMgr.AllEfflevel.ALL:
				return 0;
			case EffectsMgr.AllEfflevel.level_1:
				return 0;
			case EffectsMgr.AllEfflevel.level_2:
				return 0;
			default:
				return 1;
			}
		}
	}

	public enum AllEfflevel
	{
		ALL,
		level_1,
		level_2
	}

	public enum CamFilter
	{
		ALL,
		level_1,
		level_2
	}

	public enum Efflevel
	{
		ALL,
		level_1,
		level_2
	}

	public enum FrameLevel
	{
		ALL = -1,
		level_1 = 60,
		level_2 = 30
	}

	public enum RenderLevel
	{
		ALL,
		level_1,
		level_2,
		level_3,
		level_4
	}

	/// <summary>
	/// Invoked by SetAllEfflevel with the tier just applied.
	/// </summary>
	public delegate void SetEfflevels(EffectsMgr.AllEfflevel level);
}
