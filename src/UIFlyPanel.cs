/*
 * Runs a reward popup that pays out DataManager's fly reward, multiplied either by watching a
 * rewarded video or by the diamond option. OnEnable plays an opening animation, fills the texts,
 * sets both multipliers to 3, hides the diamond button and binds the three buttons. Awake
 * subscribes to AdsManager events, so the video button is refreshed whenever ad readiness changes
 * and the payout is granted when an ItemFly video ends. Every payout path goes through
 * GetFlyProduce, which passes the multiplier to DataManager and deactivates the panel. Closing
 * reports to UIStoreManager before hiding.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIFlyPanel : MonoBehaviour
{
    /// <summary>
    /// Static handle, overwritten by whichever panel ran Awake last.
    /// </summary>
    public static UIFlyPanel _inst;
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
    public Image Btn_Close;
    /// <summary>
    /// Multiplier passed to GetFlyProduce when an ItemFly video finishes; OnEnable sets it to 3.
    /// </summary>
    int MulByVideo;
    int MulByDiamond;
    void Awake()
    {
        _inst = this;
        if (AdsManager.inst)
        {
            // Subscribed in Awake, so these handlers keep running while the panel object is
            // inactive.
            AdsManager.inst.rewardedVideoReady += ShowVideoBtn;
            AdsManager.inst.rewardedVideoFinish += WatchVideoFinish;
        }
    }
    /// <summary>
    /// Switches the video button between a pulsing clickable state and a static gray state,
    /// depending on IsRewardedVideoAdReady; the texts are the same in both states.
    /// </summary>
    void ShowVideoBtn()
    {
        if (AdsManager.inst)
        {
            ColorBlock OriginalC = Btn_Video.colors;
            float GrayColorNun = 0.5f;
            Color grayColor = new Color(GrayColorNun, GrayColorNun, GrayColorNun, 1f);
            if (AdsManager.inst.IsRewardedVideoAdReady())
            {
                // Killing first keeps repeated ready events from stacking several pulse tweens on
                // the same transform.
                Btn_Video.transform.DOKill();
                // Loops -1 with Yoyo scales 1 to 1.1 and back every 0.4 s until killed.
                Btn_Video.transform.DOScale(Vector3.one * 1.1f, 0.4f).SetLoops(-1, LoopType.Yoyo);
                Btn_Video.image.raycastTarget = true;
                Txt_VideoDes1.text = "watch ads";
                Txt_VideoProduce.text = string.Format("Get {0}x", MulByVideo);
                UIManager._inst.SetColor_Normal(Btn_Video.transform);
            }
            else
            {
                Btn_Video.transform.DOKill();
                Btn_Video.transform.localScale = Vector3.one;
                // With raycastTarget off the image receives no pointer events, so the click
                // listener set in OnEnable cannot fire.
                Btn_Video.image.raycastTarget = false;
                Txt_VideoDes1.text = "watch ads";
                Txt_VideoProduce.text = string.Format("Get {0}x", MulByVideo);
                UIManager._inst.SetColor_Gray(Btn_Video.transform);
            }
            Btn_Video.colors = OriginalC;
        }
    }
    void WatchVideoFinish(AdsManager.RVSource source)
    {
        // The finish event is shared by every rewarded video, so only the ItemFly source pays out
        // here.
        if (source == AdsManager.RVSource.ItemFly)
        {
            GetFlyProduce(MulByVideo);
        }
    }
    void OnEnable()
    {
        //展开动画
        Img_BG.transform.localScale = Vector3.zero;
        // The panel grows from 0 to 1 over 0.9 s with an OutBack overshoot, while it turns from
        // 180° to 360° on Y over 0.6 s after 0.1 s, flipping to face forward.
        Img_BG.transform.DOScale(Vector3.one, 0.9f).SetDelay(0f).SetEase(Ease.OutBack);
        Img_BG.transform.localEulerAngles = new Vector3(0, 180, 0);
        Img_BG.transform.DORotate(Img_BG.transform.localEulerAngles + new Vector3(0, 180, 0), 0.6f, RotateMode.FastBeyond360).SetDelay(0.1f).SetEase(Ease.OutQuad);
        Txt_Des1.text = "FREE BONUS";
        Txt_Des2.text = string.Empty;
        Txt_Des3.text = string.Empty;
        Txt_Des4.text = "Watching Video Acquisition";
        Txt_Des5.NumberText = DataManager._inst.GetFlyRewardNumber().ToString();
        // Set before ShowVideoBtn because that method writes the multiplier into the label; with 3
        // it reads "Get 3x".
        MulByVideo = 3;
        ShowVideoBtn();
        MulByDiamond = 3;
        Txt_DiamondDes1.text = "USE DIAMOND";
        // String concatenation: with 3 this gives "300% Produce!".
        Txt_DiamondDes2.text = MulByDiamond + "00% Produce!";
        Txt_DiamondProduce.NumberText = (DataManager._inst.GetFlyRewardNumber() * MulByDiamond).ToString();
        // The diamond texts and listener are still filled in, but the button stays hidden, leaving
        // only the video and close options.
        Btn_Diamond.gameObject.SetActive(false);
        //按钮监听
        EventTriggerListener.Get(Btn_Close.gameObject).onClick = BtnClickClose;
        EventTriggerListener.Get(Btn_Video.gameObject).onClick = BtnClickWatchVideo;
        EventTriggerListener.Get(Btn_Diamond.gameObject).onClick = BtnClickUseDiamond;
        SoundManager._inst.CreateSound(SoundType.界面展开);
    }
    void BtnClickClose(GameObject ga)
    {
        UIStoreManager._inst.FlyPanel_CloseOrDemond();
        gameObject.SetActive(false);
    }
    void BtnClickWatchVideo(GameObject ga)
    {
        // Readiness is checked again because the ad may have become unavailable after the button
        // was drawn.
        if (AdsManager.inst && AdsManager.inst.IsRewardedVideoAdReady())
        {
            // No payout happens here; it arrives later through WatchVideoFinish.
            AdsManager.inst.ShowRewardedVideoAd(AdsManager.RVSource.ItemFly);
            UIStoreManager._inst.FlyPanel_WatchVideo();
        }
    }
    void BtnClickUseDiamond(GameObject ga)
    {
        // Pays out immediately with MulByDiamond; GetFlyProduce has already deactivated the panel
        // before UIStoreManager is told.
        GetFlyProduce(MulByDiamond);
        UIStoreManager._inst.FlyPanel_CloseOrDemond();
    }
    void GetFlyProduce(int mul)
    {
        DataManager._inst.GetFlyProduce(mul);
        gameObject.SetActive(false);//退出自己
    }

    // Update is called once per frame
    void Update()
    {

    }
}
