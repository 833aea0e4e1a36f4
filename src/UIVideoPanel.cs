/*
 * Shows the rewarded-video profit boost panel: it slides in when the video menu opens and out when
 * any other menu opens, shows the boost's remaining time and grays the watch button when no video
 * is ready. Watching starts here, with the reward granted directly in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIVideoPanel : MonoBehaviour {
    public static UIVideoPanel _inst;
    /// <summary>
    /// Resting y of the sliding panel, computed on first show from its start position minus
    /// ScreenDisA; zero means not yet computed.
    /// </summary>
    public int base_y;

    public Image ImgBlackBG;
    public Image ImgBG;
    public UIText Txt_Video;
    public Image BtnClose;

    public Image ImgVideoBG;
    public Image ImgBuffTime;
    public UIText Txt_Des1;
    public UIText Txt_Des2;
    public UIText Txt_BuffTime;
    public Button Btn_Video;
    public UIText Txt_VideoDes1;

	void Awake () {
        _inst = this;

        UIMainMenu._inst.openPanel_Video += ShowPanel;
        UIMainMenu._inst.openPanel_Milestone += HidePanel;
        UIMainMenu._inst.openPanel_Personnel += HidePanel;
        UIMainMenu._inst.openPanel_Factory += HidePanel;
        UIMainMenu._inst.openPanel_Item += HidePanel;

        DataManager._inst.mulProduceLessTimeChange += ShowTime;
        EventTriggerListener.Get(BtnClose.gameObject).onClick = BtnClick_BtnClose;
        EventTriggerListener.Get(Btn_Video.gameObject).onClick = BtnClick_BtnRVMulProduce;

        if (AdsManager.inst) {
            AdsManager.inst.rewardedVideoUsed += ShowBtnVideo;
            AdsManager.inst.rewardedVideoReady += ShowBtnVideo;
        }

        Txt_Video.text = "Profit X3";

        // Shrinks and raises the content on screens shorter than 1344; at 1136, n is 208, the
        // scale about 0.91, the background rises about 67 and the button about 125.
        if (UIManager._inst.ScreenHeight < 1344) {
            float n = 1344 - UIManager._inst.ScreenHeight;
            ImgVideoBG.transform.localScale = Vector3.one * (1 - n * 0.00043f);
            Btn_Video.transform.localScale = Vector3.one * (1 - n * 0.00043f);
            ImgVideoBG.transform.localPosition += new Vector3(0, n * 0.32f, 0);
            Btn_Video.transform.localPosition += new Vector3(0, n * 0.6f, 0);
        }
    }

    private void BtnClick_BtnRVMulProduce(GameObject ga) {
        if (AdsManager.inst) {
            AdsManager.inst.ShowRewardedVideoAd(AdsManager.RVSource.Mul_Prodece);
        }

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
            DataManager._inst.RewardedVideoForMulProduce();
        } else if (Application.platform == RuntimePlatform.Android) {
            //等待广告接口返回播放结果 

        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            //等待广告接口返回播放结果 

        }
    }
    
    void BtnClick_BtnClose (GameObject ga) {
        UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Factory;
    }

    /// <summary>
    /// Killing both tweens and clearing Hiding lets a show interrupt a hide, so that hide's
    /// OnComplete never deactivates the panel. The backdrop fades to 0.7 alpha over 0.5 s while the
    /// panel rises 1500 units in 0.25 s after 0.15 s.
    /// </summary>
    void ShowPanel () {
        ShowTime();
        ShowBtnVideo();
        Hiding = false;
        ImgBlackBG.DOKill(false);
        ImgBG.transform.DOKill(false);
        ImgBlackBG.color = new Color(0, 0, 0, 0);
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0.7f), 0.5f);
        if (base_y == 0) {
            base_y = (int)(ImgBG.transform.localPosition.y - UIManager._inst.ScreenDisA);
        }
        ImgBG.transform.localPosition = new Vector3(0, base_y - 1500, 0);
        ImgBG.transform.DOLocalMoveY(base_y, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.15f);
        SoundManager._inst.CreateSound(SoundType.界面展开);
    }

    bool Hiding;
    /// <summary>
    /// Hiding blocks repeat calls while a hide runs; the panel drops 1500 units in 0.5 s and the
    /// object is deactivated when the backdrop fade ends, 0.6 s in.
    /// </summary>
    void HidePanel () {
        if (Hiding) {
            return;
        }
        Hiding = true;
        ImgBlackBG.DOKill(false);
        ImgBG.transform.DOKill(false);
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0), 0.25f).SetDelay(0.35f).
            OnComplete(() => {
                Hiding = false;
                gameObject.SetActive(false);
            });
        ImgBG.transform.DOLocalMoveY(base_y - 1500, 0.5f).SetEase(Ease.Linear);
    }

    void Start () {
    }

    void ShowBtnVideo () {
        if (AdsManager.inst && AdsManager.inst.IsRewardedVideoAdReady()) {
            UIManager._inst.SetColor_Normal(Btn_Video.transform);
        } else {
            UIManager._inst.SetColor_Gray(Btn_Video.transform);
        }
    }

    /// <summary>
    /// The bar fills by remaining time over 86400, so 43200 shows half; with none left it shows
    /// fixed text, an empty bar and no second line.
    /// </summary>
    void ShowTime () {
        if (DataManager._inst.GetRewardedVideoMulProduceLessTime() > 0) {
            Txt_BuffTime.text = UIManager._inst.ParseTimeA(DataManager._inst.GetRewardedVideoMulProduceLessTime());
            ImgBuffTime.fillAmount = DataManager._inst.GetRewardedVideoMulProduceLessTime() / (3600f * 24f);
            Txt_Des2.text = "Add more time";
        } else {
            Txt_BuffTime.text = "3 hours";
            ImgBuffTime.fillAmount = 0;
            Txt_Des2.text = string.Empty;
        }
    }

    void Update () {
    }




}
