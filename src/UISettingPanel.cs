/*
 * Drives the settings panel: a singleton reference, a pop-in and fade-out animation, music and
 * sound switches that slide a knob before flipping the saved flag, a choice between two number
 * display formats, and test buttons that forward to the Facebook, ads and Firebase managers. Awake
 * wires every clickable element to one of five handlers, and three of those work out which button
 * was pressed by comparing the sender's GameObject. Init must be called each time the panel is
 * shown, because it resets the animation start values and redraws the switches and the format mark
 * from saved state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UISettingPanel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it refers to whichever instance awoke last, and it stays null until then.
	/// </summary>
	public static UISettingPanel _inst;
	public Image ImgBlackBG;
	public Image ImgBG;
	public UIText Txt_Setting;
	public Image BtnClose;
	public Button Btn_DoubelMoney;
	public Button Btn_ClearSaveData;

	public UIText Txt_Transpose;
	public Button Btn_Transpose;
	public Image ImgChoose_Transpose;

	public UIText Txt_Scientific;
	public Button Btn_Scientific;
	public Image ImgChoose_Scientific;

	public Button Btn_Facebook_Init;
	public Button Btn_Facebook_Login;
	public Button Btn_Facebook_Share;
	public Button Btn_Facebook_Event;

	public Button Btn_Ads_Init;
	public Button Btn_ShowInterstitialAd;
	public Button Btn_ShowRewardedVideoAd;
	public Button Btn_ShowBannerAd;

	public Button Btn_Firebase_Init;
	public Button Btn_Firebase_EventA;
	public Button Btn_Firebase_EventB;
	public Button Btn_Firebase_EventC;

	public Image ImgMusicOnOff;
	public UIText TxtMusicOnOff;
	public Image ImgSoundOnOff;
	public UIText TxtSoundOnOff;

	/// <summary>
	/// Off a computer, the parent of the money-doubling button is hidden, which hides its whole
	/// row. The music and sound listeners sit on the knob image's parent, so a click anywhere on
	/// the switch counts.
	/// </summary>
	void Awake()
	{
		_inst = this;

		if (MainManager._inst.IsComputer())
		{

		}
		else
		{
			Btn_DoubelMoney.transform.parent.gameObject.SetActive(false);//直接刪除更簡單
		}
		EventTriggerListener.Get(BtnClose.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_DoubelMoney.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_ClearSaveData.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_Transpose.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_Scientific.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_Facebook_Init.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_Facebook_Login.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_Facebook_Share.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_Facebook_Event.gameObject).onClick = BtnClick;
		EventTriggerListener.Get(Btn_Ads_Init.gameObject).onClick = BtnClick_Ad;
		EventTriggerListener.Get(Btn_ShowInterstitialAd.gameObject).onClick = BtnClick_Ad;
		EventTriggerListener.Get(Btn_ShowRewardedVideoAd.gameObject).onClick = BtnClick_Ad;
		EventTriggerListener.Get(Btn_ShowBannerAd.gameObject).onClick = BtnClick_Ad;
		EventTriggerListener.Get(Btn_Firebase_Init.gameObject).onClick = BtnClick_Firebase;
		EventTriggerListener.Get(Btn_Firebase_EventA.gameObject).onClick = BtnClick_Firebase;
		EventTriggerListener.Get(Btn_Firebase_EventB.gameObject).onClick = BtnClick_Firebase;
		EventTriggerListener.Get(Btn_Firebase_EventC.gameObject).onClick = BtnClick_Firebase;
		EventTriggerListener.Get(ImgMusicOnOff.transform.parent.gameObject).onClick = BtnMusicClick;
		EventTriggerListener.Get(ImgSoundOnOff.transform.parent.gameObject).onClick = BtnSoundClick;
	}
	/// <summary>
	/// DOKill stops any slide still running, and its OnComplete never fires. A second click during
	/// a slide therefore restarts from the unchanged flag, and the flag flips once per finished
	/// slide. For example, with music on, the knob moves to -50 and only then becomes off.
	/// </summary>
	void BtnMusicClick(GameObject ga)
	{
		ImgMusicOnOff.transform.DOKill();
		ImgMusicOnOff.transform.DOLocalMoveX(SaveManager._inst.Setting_Music ? -50 : 50, 0.25f).OnComplete(() =>
		{
			SaveManager._inst.Setting_Music = !SaveManager._inst.Setting_Music;
			ShowBtnMusicAndSound();
		});
	}
	void BtnSoundClick(GameObject ga)
	{
		ImgSoundOnOff.transform.DOKill();
		ImgSoundOnOff.transform.DOLocalMoveX(SaveManager._inst.Setting_Sound ? -50 : 50, 0.25f).OnComplete(() =>
		{
			SaveManager._inst.Setting_Sound = !SaveManager._inst.Setting_Sound;
			ShowBtnMusicAndSound();
		});
	}
	/// <summary>
	/// The backdrop fades from alpha 0 to 0.75 over 0.5s and the box scales from 0.5 to 1 over
	/// 0.25s. Both tweens are killed first, so reopening during a close restarts cleanly.
	/// </summary>
	public void Init()
	{
		ShowNumberType();
		ImgBG.transform.DOKill();
		ImgBlackBG.DOKill();
		ImgBlackBG.color = new Color(0, 0, 0, 0);
		ImgBlackBG.DOColor(new Color(0, 0, 0, 0.75f), 0.5f);
		ImgBG.transform.localScale = Vector3.one * 0.5f;
		ImgBG.transform.DOScale(Vector3.one, 0.25f);
		SoundManager._inst.CreateSound(SoundType.界面展开);
		ShowBtnMusicAndSound();
	}
	/// <summary>
	/// Positions match the slide targets: on sits at x 50 and off at x -50. This snaps the knob to
	/// its final place after a slide.
	/// </summary>
	void ShowBtnMusicAndSound()
	{
		if (SaveManager._inst.Setting_Music)
		{
			ImgMusicOnOff.transform.localPosition = new Vector3(50, 0);
			TxtMusicOnOff.text = "ON";
			UIManager._inst.SetColor_Normal(ImgMusicOnOff.transform);
		}
		else
		{
			ImgMusicOnOff.transform.localPosition = new Vector3(-50, 0);
			TxtMusicOnOff.text = "OFF";
			UIManager._inst.SetColor_Gray(ImgMusicOnOff.transform);
		}
		if (SaveManager._inst.Setting_Sound)
		{
			ImgSoundOnOff.transform.localPosition = new Vector3(50, 0);
			TxtSoundOnOff.text = "ON";
			UIManager._inst.SetColor_Normal(ImgSoundOnOff.transform);
		}
		else
		{
			ImgSoundOnOff.transform.localPosition = new Vector3(-50, 0);
			TxtSoundOnOff.text = "OFF";
			UIManager._inst.SetColor_Gray(ImgSoundOnOff.transform);
		}
	}
	/// <summary>
	/// Both marks are hidden first, so any NumberType other than these two leaves neither mark
	/// shown.
	/// </summary>
	void ShowNumberType()
	{
		ImgChoose_Transpose.gameObject.SetActive(false);
		ImgChoose_Scientific.gameObject.SetActive(false);
		if (UIManager._inst.GetNowNumberTyoe() == NumberType.Transpose)
		{
			ImgChoose_Transpose.gameObject.SetActive(true);
		}
		else if (UIManager._inst.GetNowNumberTyoe() == NumberType.Scientific)
		{
			ImgChoose_Scientific.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Dispatches on the sender's GameObject. A sender that matches none of these buttons does
	/// nothing.
	/// </summary>
	void BtnClick(GameObject ga)
	{
		if (ga == BtnClose.gameObject)
		{
			ImgBG.transform.DOKill();
			ImgBlackBG.DOKill();
			// Vector3.zero * 0.5f is the zero vector, so the box shrinks to nothing in 0.25s.
			ImgBG.transform.DOScale(Vector3.zero * 0.5f, 0.25f);
			// The panel is deactivated only when the 0.5s fade ends, after the scale tween has
			// already finished.
			ImgBlackBG.DOColor(new Color(0, 0, 0, 0), 0.5f).OnComplete(() =>
			{
				gameObject.SetActive(false);
			});
		}
		else if (ga == Btn_DoubelMoney.gameObject)
		{
			DataManager._inst.DoubleMoney();
		}
		else if (ga == Btn_ClearSaveData.gameObject)
		{
			SaveManager._inst.ClearSaveData();
		}
		else if (ga == Btn_Transpose.gameObject)
		{
			//整體換格式
			UIManager._inst.SetNumberType(NumberType.Transpose);
			ShowNumberType();
		}
		else if (ga == Btn_Scientific.gameObject)
		{
			//整體換格式
			UIManager._inst.SetNumberType(NumberType.Scientific);
			ShowNumberType();
		}
		else if (ga == Btn_Facebook_Init.gameObject)
		{
			FacebookManager._inst.Init();
			// GameObject.Find only sees active objects, so an inactive object named UIDebug is
			// left alone.
			if (GameObject.Find("UIDebug"))
				Destroy(GameObject.Find("UIDebug"));
		}
		else if (ga == Btn_Facebook_Login.gameObject)
		{
			FacebookManager._inst.Login();
		}
		else if (ga == Btn_Facebook_Share.gameObject)
		{
			FacebookManager._inst.Share();
		}
		else if (ga == Btn_Facebook_Event.gameObject)
		{
			FacebookManager._inst.Event();
		}
	}

	/// <summary>
	/// Every ad call is guarded by a check on AdsManager.inst, so these buttons do nothing when no
	/// ads manager exists. The rewarded video is requested with RVSource.None.
	/// </summary>
	void BtnClick_Ad(GameObject ga)
	{
		if (ga == Btn_Ads_Init.gameObject)
		{
			if (AdsManager.inst)
			{
				AdsManager.inst.Init();
			}
		}
		else if (ga == Btn_ShowInterstitialAd.gameObject)
		{
			if (AdsManager.inst)
			{
				AdsManager.inst.ShowInterstitialAd();
			}
		}
		else if (ga == Btn_ShowRewardedVideoAd.gameObject)
		{
			if (AdsManager.inst)
			{
				AdsManager.inst.ShowRewardedVideoAd(AdsManager.RVSource.None);
			}
		}
		else if (ga == Btn_ShowBannerAd.gameObject)
		{
			if (AdsManager.inst)
			{
				AdsManager.inst.ShowBannerAd();
			}
		}
	}

	void BtnClick_Firebase(GameObject ga)
	{
		if (ga == Btn_Firebase_Init.gameObject)
		{
			// This runs before the null check, so it happens even when no FirebaseManager exists.
			MainManager._inst.SetNetTime(false);
			if (FirebaseManager._inst)
			{
				FirebaseManager._inst.Init();
			}
		}
		else if (ga == Btn_Firebase_EventA.gameObject)
		{
			// Each event button is skipped silently when FirebaseManager._inst is missing.
			if (FirebaseManager._inst)
			{
				FirebaseManager._inst.EventA();
			}
		}
		else if (ga == Btn_Firebase_EventB.gameObject)
		{
			if (FirebaseManager._inst)
			{
				FirebaseManager._inst.EventB();
			}
		}
		else if (ga == Btn_Firebase_EventC.gameObject)
		{
			if (FirebaseManager._inst)
			{
				FirebaseManager._inst.EventC();
			}
		}
	}
}
