/*
 * Central UI controller that owns the panels and popups, switches between them and handles button
 * callbacks. Init must run first: it fills the panel list, hides and initializes every popup,
 * prepares the level group panel, and starts SecondStart. SecondStart then renders level groups
 * after half a second, switches to the main panel and fades out the loading image. Transitions
 * into or out of play set OverallScript's cover action before calling its Show. Popups are
 * addressed by index into popups, directly or through UIPopup, so the list's order must match
 * those indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIScript : MonoBehaviour {

	public List<PanelBase> list_panels;
	public PanelMain panelMain;
	public PanelLevelGroup panelLevelGroup;
	public Panel_Daily panelDaily;
	public MainGame panelGameMain;
	public GridGame panelGameGrid;
	public PanelBase active_panel;

	public List<PopupBase> popups;

	public Image img_fakeLoad;

	public GameObject bg_bottom_tittle;
	public GameObject bg_bottom_play;

	public Text txt_coin;


	public Vector2 pos;

	[HideInInspector]
	public List<PopupBase> list_active_popup;

	public Image popup_group_cover;
	public void Init() {
		list_panels = new List<PanelBase>();
		list_panels.Add(panelMain);
		list_panels.Add(panelLevelGroup);
		list_panels.Add(panelDaily);
		list_panels.Add(panelGameMain);
		list_panels.Add(panelGameGrid);

		list_active_popup = new List<PopupBase>();

		foreach(PopupBase a in popups) {
			a.gameObject.SetActive(false);
			a.Init();
		}

		// The level group panel is activated and initialized here even though SwitchPanel hides it
		// later. list_panels is filled above, before any SwitchPanel call.
		panelLevelGroup.gameObject.SetActive(true);
		panelLevelGroup.Init();
		panelLevelGroup.Init_LevelGroups();
		img_fakeLoad.gameObject.SetActive(true);
		bg_bottom_tittle.SetActive(true);
		bg_bottom_play.SetActive(false);
		StartCoroutine(SecondStart());
	}
	public IEnumerator SecondStart() {
		yield return new WaitForSeconds(0.5f);
		panelLevelGroup.Render_LevelGroups();
		
		// The intro popup at index 6 opens before the main panel is shown.
		if(OverallScript.self.profile.show_intro) {
			popups[6].Show(false);
		}
		SwitchPanel(panelMain);
		


		UpdateCoins();


		// The loading image fades over 0.5 s and is deactivated after a matching wait.
		img_fakeLoad.DOFade(0, 0.5f);

		yield return new WaitForSeconds(0.5f);
		img_fakeLoad.gameObject.SetActive(false);

		

	}
	/// <summary>
	/// Only panels in list_panels are deactivated. The requested panel is activated through its
	/// Show, which subclasses may override.
	/// </summary>
	public void SwitchPanel(PanelBase panel) {
		foreach(PanelBase a in list_panels) {
			a.gameObject.SetActive(false);
		}
		active_panel = panel;
		active_panel.Show();
	}
	public void OpenLevelPack(int picker,int pack) {
		panelLevelGroup.ReGen_LevelUnits(picker, pack);
		panelLevelGroup.SwitchToLevels();
	}
	public void ShowPopup(UIPopup em_popup) {
		// The enum value is used as the list index, so each UIPopup member's integer must equal
		// its popup's position in popups.
		popups[(int)em_popup].Show(true);


	}
	public void OnBtn_ToLevelGroup() {
		SwitchPanel(panelLevelGroup);
		panelLevelGroup.Render_LevelGroups();
		
		panelLevelGroup.Show();
		bg_bottom_tittle.SetActive(false);
		bg_bottom_play.SetActive(true);

		OverallScript.self.ads.ShowBanner();
	}
	public void OnBtn_ContinuePlay() {
		// QuickStartLevel is handed to the cover as its action rather than called here.
		OverallScript.self.cover.action = OverallScript.self.QuickStartLevel;
		OverallScript.self.cover.Show();
	}
	public void OnBtn_BackToPickerSelect() {
		if(panelLevelGroup.showingLevelSelect) {
			panelLevelGroup.SwitchBack();
		} else {
			SwitchPanel(panelMain);
			OverallScript.self.ads.HideBanner();

			bg_bottom_tittle.SetActive(true);
			bg_bottom_play.SetActive(false);
		}
		
	}
	public void OnBtn_QuitGame() {



		OverallScript.self.cover.action = () => {
			SwitchPanel(panelMain);

		};
		OverallScript.self.cover.Show();
		OverallScript.self.SwitchMusicA();
	}
	public void OnBtn_QuitToLevels() {



		OverallScript.self.cover.action = () => {
			SwitchPanel(panelLevelGroup);
			OverallScript.self.uis.panelLevelGroup.Render_LevelGroups();
			OverallScript.self.uis.panelLevelGroup.SwitchBack();


		};
		OverallScript.self.cover.Show();
		OverallScript.self.SwitchMusicA();
	}
	/// <summary>
	/// Back press priority: the most recently listed active popup handles it first. Otherwise an
	/// active main game opens the pause popup, the level group panel steps back, and anything else
	/// opens the quit popup.
	/// </summary>
	public void OnBackBtn() {
		if(list_active_popup.Count>0) {
			list_active_popup[list_active_popup.Count-1].OnBackBtn();
			return;
		}

		if(OverallScript.self.mainGame.gameObject.activeSelf) {
			ShowPopup(UIPopup.PAUSED);
			return;
		}
		if(panelLevelGroup.gameObject.activeSelf) {
			OnBtn_BackToPickerSelect();
		} else {
			ShowPopup(UIPopup.Quit);
		}
	}
	public void OnBtn_Shop() {
		ShowPopup(UIPopup.SHOP);
	}
	public void OnBtn_Setting() {
		popups[3].Show(true);
	}
	public void OnBtn_DailyPanel() {
		SwitchPanel(panelDaily);
	}
	public void OnBtn_Help() {
		popups[9].Show(true);
	}
	public void OnBtn_DailyBonus() {
		popups[2].Show(true);
	}
	public void OnBtn_Pause() {
		ShowPopup(UIPopup.PAUSED);
	}
	public void OnBtn_BackToMain() {
		SwitchPanel(panelMain);
	}
	public void OnBtn_ExtraWord() {
		popups[10].Show(true);
	}
	public void OnBtn_ExtraWordHelp() {
		popups[12].Show(true);
	}
	public void UpdateCoins() {
		// At 100000 coins or more the value is shown in thousands by integer division, so 123456
		// becomes 123K. Below that it is shown with group separators, such as 99,999 depending on
		// culture.
		if(OverallScript.self.profile.coins >= 100000) {
			txt_coin.text = string.Format("{0:n0}", OverallScript.self.profile.coins / 1000) + "K";
		} else {

			txt_coin.text = string.Format("{0:n0}", OverallScript.self.profile.coins);
		}


	}
	public void UpdatePopupGroupCover() {
		// Reads list_active_popup, so the cover and banner reflect the popup list as of this call.
		popup_group_cover.enabled = list_active_popup.Count > 0;
		if(popup_group_cover.enabled) {
			// The banner is shown for any open popups unless popup 6 (the intro popup opened in
			// SecondStart) is among them.
			if(!list_active_popup.Contains(popups[6])) {
				OverallScript.self.ads.ShowBanner();
			}
		} else {
			OverallScript.self.ads.HideBanner();
		}
	}

	public void ShowInfo(string content) {
		// The as cast gives null if slot 5 is not a PopupInfo, and the Show call then fails.
		PopupInfo pi = popups[5] as PopupInfo;
		pi.Show(content);
	}


}
