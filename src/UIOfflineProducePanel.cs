/*
 * Shows what the player earned while away and lets them claim it at 1x by closing, or at
 * MulByVideo after a rewarded video. The diamond button is hidden each time the panel is enabled.
 * OnEnable restarts the intro tween, fills the texts from DataManager and wires the clicks. Awake
 * hooks AdsManager events, and Update re-polls ad readiness through ShowVideoBtn every half
 * second. Every claim ends in GetOfflineProduce, which passes the multiplier on and hides the
 * panel.
 */
using UnityEngine;
using CSVScriptList;
using UnityEngine.UI;
using DG.Tweening;

public class UIOfflineProducePanel : MonoBehaviour
{
    public static UIOfflineProducePanel _inst;

    public Image Img_BG;
    public UIText Txt_Des1;
    public UIText Txt_Des2;
    public UIText Txt_Des3;
    public UIText Txt_Des4;
    public UIText Txt_Des5;

    public Button Btn_Video;
    public UIText Txt_VideoDes1;
    public UIText Txt_VideoDes2;
    public UIText Txt_VideoProduce;

    public Button Btn_Diamond;
    public UIText Txt_DiamondDes1;
    public UIText Txt_DiamondDes2;
    public UIText Txt_DiamondProduce;

    public Image Img_Produce;
    #region 變數
    /// <summary>
    /// Both multipliers are assigned in OnEnable before any text or claim uses them.
    /// </summary>
    private int MulByVideo;
    private int MulByDiamond;
    public Image Btn_Close;
    /// <summary>
    /// Seconds accumulated since the last ad-readiness poll in Update.
    /// </summary>
    private float check_time;
    #endregion
    private void Awake()
    {
        _inst = this;
        if (AdsManager.inst)
        {
            AdsManager.inst.rewardedVideoReady += ShowVideoBtn;
            AdsManager.inst.rewardedVideoFinish += WatchVideoFinish;
        }
    }
    private void ShowVideoBtn()
    {
        if (AdsManager.inst)
        {
            if (AdsManager.inst.IsRewardedVideoAdReady())
            {
                // Kills the running tween first, so repeated polls restart the infinite 1.1x yoyo
                // pulse instead of stacking another loop.
                Btn_Video.transform.DOKill(false);
                Btn_Video.transform.DOScale(Vector3.one * 1.1f, 0.4f).SetLoops(-1, LoopType.Yoyo);
                // raycastTarget decides whether the button can receive the click that starts the
                // ad.
                Btn_Video.image.raycastTarget = true;
                Txt_VideoDes1.text = "watch ads";
                Txt_VideoProduce.text = string.Format("Get {0}x", MulByVideo);
                UIManager._inst.SetColor_Normal(Btn_Video.transform);
            }
            else
            {
                Btn_Video.transform.DOKill(false);
                Btn_Video.transform.localScale = Vector3.one;
                Btn_Video.image.raycastTarget = false;
                Txt_VideoDes1.text = "watch ads";
                Txt_VideoProduce.text = string.Format("Get {0}x", MulByVideo);
                UIManager._inst.SetColor_Gray(Btn_Video.transform);
            }
        }
    }
    private void WatchVideoFinish(AdsManager.RVSource source)
    {
        // The finish event is shared by all ad placements; this filter lets only videos started
        // from this panel claim here.
        if (source == AdsManager.RVSource.Offline_Produce)
        {
            GetOfflineProduce(MulByVideo);
        }
    }

    private void OnEnable()
    {
        // Starts at zero scale and 180° yaw, so after 0.5 s the card grows with overshoot and
        // turns a further 180° to face front.
        Img_BG.transform.localScale = Vector3.zero;
        Img_BG.transform.DOScale(Vector3.one * 1f, 0.9f).SetEase(Ease.OutBack).SetDelay(0.5f);
        Img_BG.transform.localEulerAngles = new Vector3(0, 180, 0);
        Img_BG.transform.DORotate(Img_BG.transform.localEulerAngles + new Vector3(0, 180, 0), 0.6f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).SetDelay(0.5f);
        Txt_Des1.text = "WELCOME BACK";
        Txt_Des2.text = "earned";
        Txt_Des3.NumberText = DataManager._inst.GetTimeJumpProduce().ToString();
        Txt_Des4.text = "You have leaved";
        Txt_Des5.text = UIManager._inst.ParseTimeB(DataManager._inst.GetOfflineTime().TotalSeconds);

        MulByVideo = 3;
        // Called right away so the video label shows the new multiplier without waiting for
        // Update.
        ShowVideoBtn();

        MulByDiamond = 3;
        Txt_DiamondDes1.text = "USE DIAMOND";
        // Appending "00" turns 3 into "300% Produce!".
        Txt_DiamondDes2.text = MulByDiamond + "00% Produce!";
        // For example, a base of 1500 times 3 gives 4500.
        Txt_DiamondProduce.NumberText = (DataManager._inst.GetTimeJumpProduce() * MulByDiamond).ToString();
        Btn_Diamond.gameObject.SetActive(false);
        // Plain assignment replaces the handlers, so enabling the panel again does not add
        // duplicates.
        EventTriggerListener.Get(Btn_Close.gameObject).onClick = BtnClickClose;
        EventTriggerListener.Get(Btn_Video.gameObject).onClick = BtnClickWatchVideo;
        EventTriggerListener.Get(Btn_Diamond.gameObject).onClick = BtnClickUseDiamond;

        SoundManager._inst.CreateSound(SoundType.界面展开);
    }
    private void BtnClickClose(GameObject ga)
    {
        // Closing still claims at 1x, so the panel never closes without collecting.
        GetOfflineProduce(1);
    }
    private void BtnClickWatchVideo(GameObject ga)
    {
        if (AdsManager.inst && AdsManager.inst.IsRewardedVideoAdReady())
        {
            // Only starts the ad; the claim happens later in WatchVideoFinish.
            AdsManager.inst.ShowRewardedVideoAd(AdsManager.RVSource.Offline_Produce);
        }
    }
    private void BtnClickUseDiamond(GameObject ga)
    {
        GetOfflineProduce(MulByDiamond);
    }
    private void GetOfflineProduce(int mul)
    {
        DataManager._inst.GetOfflineProduce(mul);
        gameObject.SetActive(false);
    }

    void Update()
    {
        check_time += Time.deltaTime;
        // Polls twice a second rather than every frame.
        if (check_time >= 0.5f)
        {
            check_time = 0;
            ShowVideoBtn();
        }
    }
}
