using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home screen buttons and dialogs: the play-mode panels, the difficulty buttons of the level
/// map, the shop opened on its gold or gem tab, and the "require stars" dialog.
/// </summary>
public class ClickEvents : MonoBehaviour
{
	public static ClickEvents _instance;

	// Play-mode panels; none active means the campaign map.
	public GameObject PVP, ARENA, ENDLESS;
	public GameObject firstRecharge, RewardfirstRecharge;

	// Difficulty buttons, two of each; child 2 of each is its lock mark (SelectedLevelManager).
	public Transform normal_1, normal_2, hard_1, hard_2, crazy_1, crazy_2;

	public GameObject DialogShop;
	public GameObject DialogRequireStar;
	public Text txt_requireStar;

	void Awake()
	{
		_instance = this;
	}

	public void ShowDialogGotoTabGold()
	{
		ShowShopTab(StaticFuntion._instance.ContentTabGold);
	}

	public void ShowDialogGotoTabGem()
	{
		ShowShopTab(StaticFuntion._instance.ContentTabGem);
	}

	/// <summary>
	/// Opens the shop with only the given tab's content shown.
	/// </summary>
	void ShowShopTab(Transform contentTab)
	{
		StaticFuntion._instance.ContentTabGold.gameObject.SetActive(contentTab == StaticFuntion._instance.ContentTabGold);
		StaticFuntion._instance.ContentTabGem.gameObject.SetActive(contentTab == StaticFuntion._instance.ContentTabGem);
		StaticFuntion._instance.ContentTabPack.gameObject.SetActive(contentTab == StaticFuntion._instance.ContentTabPack);
		DialogShop.SetActive(true);
		StaticFuntion._instance.BlackPanel.SetActive(true);
	}

	public void HideAllDialog()
	{
		DialogShop.SetActive(false);
		DialogRequireStar.SetActive(false);
		StaticFuntion._instance.BlackPanel.SetActive(false);
	}

	/// <summary>
	/// "normal", "hard" or "crazy" (Choose_difficultly 0, 1, 2). A difficulty whose star group is
	/// not shown for the selected level cannot be chosen; otherwise it is kept for that level and
	/// the mission bar shows its rewards. Child 0 of each difficulty button marks the chosen one.
	/// </summary>
	public void ChooseDifficultly(string difficultly)
	{
		int choose = 0;
		switch (difficultly)
		{
			case "normal":
				choose = StaticVariable.DifficultlyType.Normal;
				break;
			case "hard":
				choose = StaticVariable.DifficultlyType.Hard;
				break;
			case "crazy":
				choose = StaticVariable.DifficultlyType.Crazy;
				break;
		}
		if (!SelectedLevelManager.instance.CheckDifficultlyCanClick(choose))
			return;

		StaticVariable.Choose_difficultly = choose;
		SelectedLevelManager.instance.SaveDifficultlyLevel();
		SelectedLevelManager.instance.CheckStatusMission();

		normal_1.GetChild(0).gameObject.SetActive(choose == StaticVariable.DifficultlyType.Normal);
		normal_2.GetChild(0).gameObject.SetActive(choose == StaticVariable.DifficultlyType.Normal);
		hard_1.GetChild(0).gameObject.SetActive(choose == StaticVariable.DifficultlyType.Hard);
		hard_2.GetChild(0).gameObject.SetActive(choose == StaticVariable.DifficultlyType.Hard);
		crazy_1.GetChild(0).gameObject.SetActive(choose == StaticVariable.DifficultlyType.Crazy);
		crazy_2.GetChild(0).gameObject.SetActive(choose == StaticVariable.DifficultlyType.Crazy);
	}

	/// <summary>
	/// "pvp", "arena" or "endless" shows that mode's panel alone; any other mode ("campaign")
	/// hides them all.
	/// </summary>
	public void PlayModeClickEvent(string mode)
	{
		PVP.SetActive(mode == "pvp");
		ARENA.SetActive(mode == "arena");
		ENDLESS.SetActive(mode == "endless");
	}

	public void ShowRequireStar(int star)
	{
		txt_requireStar.SetString(string.Format(LocalizeString.GetLocalizeStringByKey("home_require_stars", "Require {0} stars"), star));
		DialogRequireStar.SetActive(true);
	}
}
