/*
 * Moves a companion each frame toward a target, which is either a follow point on the player or an
 * interactable from the player's list. Update measures the 2D gap to the target. Beyond
 * StopDistance it switches to moving once, turns toward the target and steps to it; within that
 * distance it switches to idle once and handles arrival. Reaching a uiItem target shows its UI,
 * runs its destroy callback and carries it back to the player. Reaching the player while carrying
 * hands the item to m_player.m_Interact, and while not carrying GetTarget picks a target every
 * frame.
 */
using Spine.Unity;
using UnityEngine;

public class SpriteFollow : MonoBehaviour
{
	public SpriteAssistant spriteAssistant;

	[Tooltip("距离角色多远开始移动")]
	public float Distance = 2.5f;

	public float StopDistance = 0.5f;

	public float FollowSpeed = 3.7f;

	public float ToItemSpeed = 5f;

	public ActionState actionState = ActionState.idle;

	/// <summary>
	/// Reused record: DoIdle and DoRun reload its SpriteNum from the save before reading Stage.
	/// </summary>
	private SpriteData s = new SpriteData();

	private Vector2 tarPos = default(Vector2);

	private GameObject tarItem;

	public FollowType followType;

	public bool isCarryItem;

	private ItemInteract tar;

	private SpriteEmo spriteEmo;

	private Vector2 selfPos;

	private Player player;

	/// <summary>
	/// Looks up GameUtils.Hero the first time and again whenever the cached value is null.
	/// </summary>
	public Player m_player
	{
		get
		{
			if (player == null)
			{
				player = GameUtils.Hero;
			}
			return player;
		}
	}

	private void Awake()
	{
		spriteEmo = GetComponent<SpriteEmo>();
	}

	private void Start()
	{
		// The follow point is set in Start, which Unity runs before the first Update that reads
		// tarItem.
		tarItem = m_player.SpriteFollowPos.gameObject;
	}

	private void Update()
	{
		tarPos.x = tarItem.transform.position.x;
		tarPos.y = tarItem.transform.position.y;
		selfPos.x = base.transform.position.x;
		selfPos.y = base.transform.position.y;
		// The test ignores z. With StopDistance 0.5, a gap of 0.6 keeps moving and a gap of 0.4
		// counts as arrived.
		if (Vector2.Distance(tarPos, selfPos) > StopDistance)
		{
			// Checking the state first makes DoRun fire only on the change to moving, not on every
			// frame.
			if (actionState != ActionState.moving)
			{
				actionState = ActionState.moving;
				DoRun();
			}
			Vector3 normalized = (tarItem.transform.position - base.transform.position).normalized;
			SetSpriteLookAt(normalized);
			float num = 0f;
			num = ((followType != FollowType.player) ? ToItemSpeed : FollowSpeed);
			// Each step is speed times frame time along the unit direction, for example 3.7 ×
			// 0.016 ≈ 0.059 units per frame.
			Vector3 position = base.transform.position + normalized * num * Time.deltaTime;
			// Depth is held at -1 whatever the target's z is.
			position.z = -1f;
			base.transform.position = position;
		}
		else
		{
			if (actionState != ActionState.idle)
			{
				actionState = ActionState.idle;
				DoIdle();
			}
			if (followType == FollowType.player)
			{
				if (isCarryItem)
				{
					// The carried item goes in under its data id, then the carry flags are cleared
					// so retargeting below can run again.
					m_player.m_Interact.Add((int)tar.m_data.id, tar);
					spriteAssistant.m_ShowUi.visible = false;
					isCarryItem = false;
					m_player.m_Interact.SpriteCurCarryItemID = 0;
				}
			}
			else if (followType != FollowType.nouiItem && followType == FollowType.uiItem)
			{
				// On arrival at an item, its UI is shown and its optional destroy callback runs.
				// The target then goes back to the player with the item marked as carried.
				spriteAssistant.ShowItemUI(tar.m_data);
				tarItem = m_player.SpriteFollowPos.gameObject;
				if (tar.m_destroyItem != null)
				{
					tar.m_destroyItem();
				}
				isCarryItem = true;
				followType = FollowType.player;
			}
		}
		// This runs after movement, so a target chosen here is first approached on the next frame.
		if (m_player.m_Interact.showUi.Count > 0 && !isCarryItem)
		{
			GetTarget();
			if (tarItem == null)
			{
				tarItem = m_player.SpriteFollowPos.gameObject;
				followType = FollowType.player;
			}
			else
			{
				followType = FollowType.uiItem;
			}
		}
	}

	public void SetSpriteLookAt(Vector3 direction)
	{
		if (direction.normalized.x < 0f)
		{
			spriteAssistant.skel.skeleton.FlipX = false;
		}
		else
		{
			spriteAssistant.skel.skeleton.FlipX = true;
		}
	}

	public void GetTarget()
	{
		ItemInteract itemInteract = null;
		// With a current item and more than one entry, the first entry whose m_id differs from
		// CurItem is picked, or none if all match. Otherwise entry 0 is taken, which relies on
		// Update having checked that the list is not empty.
		if (m_player.m_Interact.CurItem != null && m_player.m_Interact.showUi.Count > 1)
		{
			for (int i = 0; i < m_player.m_Interact.showUi.Count; i++)
			{
				if (m_player.m_Interact.showUi[i].m_id != m_player.m_Interact.CurItem.m_id)
				{
					itemInteract = m_player.m_Interact.showUi[i];
					break;
				}
			}
		}
		else
		{
			itemInteract = m_player.m_Interact.showUi[0];
		}
		if (itemInteract != null)
		{
			tar = itemInteract;
			m_player.m_Interact.SpriteCurCarryItemID = tar.m_id;
			tarItem = itemInteract.gameObject;
		}
		else
		{
			// Null here makes Update fall back to the player's follow point.
			tarItem = null;
		}
	}

	private void DoIdle()
	{
		// Restarts the emotion idle counter, then picks the animation from the saved stage. Stages
		// outside 1–5 leave the current animation unchanged.
		spriteEmo.StartIdleCouting();
		s.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
		switch (s.Stage)
		{
		case 1:
			spriteAssistant.skel.AnimationName = "Lv1_run";
			break;
		case 2:
			spriteAssistant.skel.AnimationName = "Lv2_run";
			break;
		case 3:
			spriteAssistant.skel.AnimationName = "Lv3_run";
			break;
		case 4:
			spriteAssistant.skel.AnimationName = "Lv4_run";
			break;
		case 5:
			spriteAssistant.skel.AnimationName = "Lv5_run";
			break;
		}
	}

	private void DoRun()
	{
		// Stops the idle counter that DoIdle started, then picks the animation from the saved
		// stage.
		spriteEmo.StopIdleCounting();
		s.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
		switch (s.Stage)
		{
		case 1:
			spriteAssistant.skel.AnimationName = "Lv1_run";
			break;
		case 2:
			spriteAssistant.skel.AnimationName = "Lv2_run";
			break;
		case 3:
			spriteAssistant.skel.AnimationName = "Lv3_run";
			break;
		case 4:
			spriteAssistant.skel.AnimationName = "Lv4_run";
			break;
		case 5:
			spriteAssistant.skel.AnimationName = "Lv5_run";
			break;
		}
	}
}
