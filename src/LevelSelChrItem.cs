/*
 * Shows one character slot and opens character selection when it is tapped. In level mode the tap
 * goes to the ready panel's RoleSelect. Otherwise it checks that the main menu's selected slot is
 * unlocked, and shows the one-time character gift on the first selection.
 */
using UnityEngine;

public class LevelSelChrItem : MonoBehaviour
{
	[SerializeField]
	public Body body;

	[SerializeField]
	private LockUI lockUI;

	/// <summary>
	/// This is the card index that is shown in place of a character when the slot is locked or
	/// empty.
	/// </summary>
	[SerializeField]
	private int index;

	[SerializeField]
	private PlayerCharacter playerChr = PlayerCharacter.CHR_Nene;

	/// <summary>
	/// This field is set by Refresh from its isUnlock parameter and is read by isLock.
	/// </summary>
	private bool isUnlock = true;

	private void OnClick()
	{
		if (GameApp.gameMode == GameMode.LevelModel)
		{
			global::LevelReadyUI component = PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_READY).GetComponent<global::LevelReadyUI>();
			component.curSelTag = "RoleSelBtn";
			component.RoleSelect();
		}
		else
		{
			// The slot that matters here is the main menu's selected position, not this item's own
			// index.
			int selPos = Object.FindObjectOfType<MainMenu>().GetSelPos();
			if (UserData.Instance.baseData.GetSlotUnlock(selPos))
			{
				GameObject gameObject = PanelManager.S.Load(PanelID.PANEL_LEVEL_CHAR, 4, false);
				ChrSelUI component2 = gameObject.GetComponent<ChrSelUI>();
				if (component2 != null)
				{
					component2.Refresh();
				}
				// The gift panel appears once, because the first-selection flag is cleared and
				// saved straight after it opens.
				if (UserData.Instance.exData1.getChrGift != 1 && UserData.Instance.exData1.isChrSelectFirst_endless)
				{
					PanelManager.S.Load(PanelID.PANEL_CHARGIFT, 8, true);
					UserData.Instance.exData1.isChrSelectFirst_endless = false;
					UserData.Instance.RefreshBase();
				}
			}
			else
			{
				GameAlert.Show("请先解锁此卡槽！");
			}
		}
	}

	public void Refresh(PlayerCharacter chr, bool isUnlock)
	{
		playerChr = chr;
		this.isUnlock = isUnlock;
		// A locked slot, or NONE, shows the placeholder card for index instead of a character
		// body.
		if (!isUnlock || chr == PlayerCharacter.NONE)
		{
			body.SetCard(index);
		}
		else
		{
			body.Refresh(chr);
		}
		if (lockUI != null)
		{
			lockUI.gameObject.SetActive(!isUnlock);
		}
	}

	public void SetCollider(bool enab)
	{
		GetComponent<BoxCollider>().enabled = enab;
	}

	/// <summary>
	/// The collider stays on only while this item holds the given character.
	/// </summary>
	public void SetCollider(PlayerCharacter chr)
	{
		GetComponent<BoxCollider>().enabled = playerChr == chr;
	}

	public PlayerCharacter getChr()
	{
		return playerChr;
	}

	public bool isLock()
	{
		return !isUnlock;
	}
}
