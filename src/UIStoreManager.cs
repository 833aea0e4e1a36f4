/*
 * Drives the factory store screen: it builds one UIStore row per store from DataManager, refreshes
 * money and rows on money events, cycles the purchase multiplier and offers the rewarded-video
 * production boost. It also runs a recurring flying bonus: a 90-second countdown in Update or a
 * store-unlock event starts SetFly, whose jump tween ends in FlyFinish, which waits 25 real
 * seconds and calls SetFly again. Whether a flight is free or a video offer depends on
 * FlyNoVideoProbability and WatchVideoNumber, which the fly panel adjusts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIStoreManager : MonoBehaviour {
    public static UIStoreManager _inst;

    public Button Btn_DoubleGrade;
    public UIText Txt_DoubleGrade;

    public Button Btn_MulProduce;
    public UIText Txt_MulProduceDes1;
    public UIText Txt_MulProduceDes2;
    public Image Img_MulProduce;
    public Image Img_Lock;

    public Image BtnFly;
    public Image ImgLight1;
    public Image ImgLight2;
    public Image ImgFly;
    public ParticleSystem PSFly;
    public Image ImgPoint_Fly0;
    public Image ImgPoint_Fly1;
    public Spine.Unity.SkeletonGraphic Fly;

    public ScrollRect _ScrollView;
    public UIStore UIStorePrefab;
    public Transform UIStorePrefabGrid;
    public Image ImgMileStoreMessageMask;
    public Image ImgMileStoreMessage;
    public Image ImgMileStoreMessageIIcon;
    public UIText TXT_MileStoreMessageName;
    public UIText TXT_MileStoreMessageDes;

    /// <summary>
    /// Rows keyed by store id, filled by CreateUIStorePrefab a frame after CreateUIStore; Refresh
    /// and GetUIStore only see rows already added.
    /// </summary>
    Dictionary<int, UIStore> Dic_UIStore = new Dictionary<int, UIStore>();

    /// <summary>
    /// Seconds before the first flight; Update counts it only while positive, so the -100 set by
    /// StoreUnlockToCreateFly stops the countdown for good.
    /// </summary>
    private float online_time;
    /// <summary>
    /// Set by SetFly: true makes a click open the video panel, false makes it call GetFlyProduce
    /// directly.
    /// </summary>
    private bool FlyByVideo;

	void Awake() {
        _inst = this;

        UIStorePrefab.gameObject.SetActive(false);

        DataManager._inst.moneyChange += Refresh;
        DataManager._inst.mulProduceLessTimeChange += ShowBtnRVMulProduce;
        DataManager._inst.storeUnlockAndCreateFly += StoreUnlockToCreateFly;

        UIMainMenu._inst.openPanel_Factory += ShowPanel;
        UIMainMenu._inst.openPanel_Milestone += HidePanel;
        UIMainMenu._inst.openPanel_MilestoneList += HidePanel;
        UIMainMenu._inst.openPanel_Personnel += HidePanel;
        UIMainMenu._inst.openPanel_Item += HidePanel;
        UIMainMenu._inst.openPanel_Video += HidePanel;

        if (AdsManager.inst) {
            AdsManager.inst.rewardedVideoReady += ShowBtnRVMulProduce;
            AdsManager.inst.rewardedVideoFinish += RVMulProduceFinish;
        }

        if (UIManager._inst.Is_IPhoneX) {
            Btn_DoubleGrade.transform.localPosition += new Vector3(0, -50, 0);
        }

        // Raises the top edge of the grid's parent by ScreenDisA, stretching the scroll area to
        // fit the extra screen height.
        RectTransform r_c = UIStorePrefabGrid.transform.parent.GetComponent<RectTransform>();
        r_c.offsetMax = new Vector2(r_c.offsetMax.x,   r_c.offsetMax.y + UIManager._inst.ScreenDisA);
    }

	void Start() {
        ImgMileStoreMessageMask.gameObject.SetActive(false);

        EventTriggerListener.Get(Btn_DoubleGrade.gameObject).onClick = BtnClick_DoubleGrade;
        EventTriggerListener.Get(Btn_MulProduce.gameObject).onClick = BtnClick_BtnRVMulProduce;
        EventTriggerListener.Get(BtnFly.gameObject).onClick = BtnClick_BtnFly;


        SetDoubleGrade(SaveManager._inst.GetyDoubleGradeType());
        ShowBtnRVMulProduce();
        ImgPoint_Fly0.color = new Color(0, 0, 0, 0);
        ImgPoint_Fly1.color = new Color(0, 0, 0, 0);

        // The two glow images spin forever in opposite directions, one turn every 5 and 10
        // seconds.
        ImgLight1.transform.DORotate(new Vector3(0, 0, ImgLight1.transform.localEulerAngles.z + 360), 5, RotateMode.FastBeyond360).SetLoops(-1);
        ImgLight2.transform.DORotate(new Vector3(0, 0, ImgLight2.transform.localEulerAngles.z - 360), 10, RotateMode.FastBeyond360).SetLoops(-1);

        online_time = 90;
        FlyNoVideoProbability = 65;
        WatchVideoNumber = 0;
    }

    void ShowPanel() {
        PSFly.gameObject.SetActive(false);
        ShowBtnRVMulProduce();
    }

    void HidePanel() {
        PSFly.gameObject.SetActive(false);
    }

    /// <summary>
    /// Slides the banner from x -540 to -235 in 0.5 s, holds 1 s, then slides back; DOKill first
    /// stops any running slide so a repeated call restarts from the left.
    /// </summary>
    public void ShowMilestoneMessage(CSVScriptList.storebase data, CSVScriptList.store_level level_data ) {
        ImgMileStoreMessageMask.gameObject.SetActive(true);
        ImgMileStoreMessageIIcon.sprite = Resources.Load<Sprite>(string.Format("Sprite/fac/{0}_1", data.id));
        TXT_MileStoreMessageName.text = level_data.store_levelup;
        TXT_MileStoreMessageDes.text = level_data.attribute_dec;

        ImgMileStoreMessageMask.transform.DOKill(false);
        ImgMileStoreMessageMask.transform.localPosition = new Vector3(-540, ImgMileStoreMessageMask.transform.localPosition.y, 0);
        ImgMileStoreMessageMask.transform.DOLocalMoveX(- 235, 0.5f).SetEase(Ease.Linear).
            OnComplete(() => {
                ImgMileStoreMessageMask.transform.DOLocalMoveX(- 540, 0.5f).SetEase(Ease.Linear).SetDelay(1);
            });
    }

    void StoreUnlockToCreateFly() {
        // A negative value stops the Update countdown, so it cannot start a second flight chain
        // alongside this one.
        online_time = -100;
        StartCoroutine(SetFly());
    }

    /// <summary>
    /// Shows the lock whenever no rewarded video is ready; without an AdsManager the lock keeps its
    /// state, but the remaining time is still written.
    /// </summary>
    public void ShowBtnRVMulProduce() {
        if (AdsManager.inst) {
            if (AdsManager.inst.IsRewardedVideoAdReady()) {
                Img_Lock.gameObject.SetActive(false);
            } else {
                Img_Lock.gameObject.SetActive(true);
            }
        }

        Txt_MulProduceDes2.text = UIManager._inst.ParseTimeA(DataManager._inst.GetRewardedVideoMulProduceLessTime());
    }

    private void BtnClick_BtnRVMulProduce(GameObject ga) {

        if (AdsManager.inst) {
            AdsManager.inst.ShowRewardedVideoAd(AdsManager.RVSource.Mul_Prodece);
        }

        // In the editor the boost is granted at once; on devices it waits for RVMulProduceFinish,
        // driven by the ads finish event.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
            DataManager._inst.RewardedVideoForMulProduce();
        } else if (Application.platform == RuntimePlatform.Android) {
            //等待广告接口返回播放结果 

        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            //等待广告接口返回播放结果 

        }
    }

    /// <summary>
    /// Receives every rewarded-video finish but grants the boost only for the Mul_Prodece source.
    /// </summary>
    public void RVMulProduceFinish(AdsManager.RVSource  source) {
        if (source == AdsManager.RVSource.Mul_Prodece) {
            DataManager._inst.RewardedVideoForMulProduce();
        }
    }

    /// <summary>
    /// Chance out of 100 that a flight is free: a roll of 0 to 99 at or below it wins, so 65 gives
    /// 66 chances in 100.
    /// </summary>
    int FlyNoVideoProbability { get;  set; }

    
    // 看三次触发1x
    int WatchVideoNumber;
    /// <summary>
    /// While this counter is nonzero SetFly offers only video flights; the third watch resets it
    /// and the chance to 65.
    /// </summary>
    public void FlyPanel_WatchVideo() {
        WatchVideoNumber++;
        if (WatchVideoNumber >= 3) {
            WatchVideoNumber = 0;
            FlyNoVideoProbability = 65;
        }
    }
    public void FlyPanel_CloseOrDemond() {
        WatchVideoNumber = 0;
        FlyNoVideoProbability = 65;
    }

    #region 处理飘过
    /// <summary>
    /// Runs one flight only if store 5 has a level above zero; otherwise it ends and nothing
    /// reschedules it until the countdown or unlock event.
    /// </summary>
    public IEnumerator SetFly() {
        yield return new WaitForFixedUpdate();

        if (DataManager._inst.Get_StoreData(5).GetLevel() > 0) {
            int i_Point = Random.Range(0, 100);
            i_Point = -1;
            // With i_Point at -1 the end point lies at x -900 with y from -300 to 299, the start
            // at x 1800, and the skeleton keeps yaw 0.
            ImgPoint_Fly0.transform.localPosition = new Vector3(i_Point * 900, Random.Range(-300, 300), 0);
            ImgPoint_Fly1.transform.localPosition = new Vector3(i_Point * (-1800), 0, 0);
            Fly.transform.localEulerAngles = new Vector3(0,i_Point == 1 ? 180 : 0, 0);
            Spine.Unity.SkeletonAnimation fly_skat = Fly.transform.GetComponent<Spine.Unity.SkeletonAnimation>();
            FlyByVideo = false;

            // A free flight needs a winning roll and no video streak; each free flight lowers the
            // chance by 5 down to 45, so 65, 60, 55, 50, 45, 45.
            int random = Random.Range(0, 100);
            if (random <= FlyNoVideoProbability && WatchVideoNumber == 0) {
                WatchVideoNumber = 0;
                FlyByVideo = false;
                Fly.AnimationState.SetAnimation(0, "fly_free", true);
                FlyNoVideoProbability = Mathf.Max(45, FlyNoVideoProbability - 5);
            } else {
                FlyByVideo = true;
                Fly.AnimationState.SetAnimation(0, "fly_3x", true);
            }

            BtnFly.transform.position = ImgPoint_Fly1.transform.position;
            // The button makes ten hops from start to end over 20 seconds; arriving starts
            // FlyFinish.
            BtnFly.transform.DOJump(ImgPoint_Fly0.transform.position, 15, 10, 20).SetEase(Ease.Linear).
                OnComplete(() => {
                    StartCoroutine(FlyFinish());
                });
        }
    }

    /// <summary>
    /// Resets the flight and starts the next after 25 real seconds. DOKill without completing drops
    /// the jump's OnComplete, so a mid-flight click does not start a second FlyFinish.
    /// </summary>
    IEnumerator FlyFinish() {
        yield return new WaitForFixedUpdate();
        ImgPoint_Fly1.transform.localPosition = Vector3.zero;
        BtnFly.transform.DOKill(false);
        BtnFly.transform.position = ImgPoint_Fly0.transform.position;
        int random = 25;
        yield return new WaitForSecondsRealtime(random);
        StartCoroutine(SetFly());
    }

    /// <summary>
    /// The click ends the flight at once, then opens the video offer panel or calls GetFlyProduce
    /// after setting CoinFromPos to the button's position.
    /// </summary>
    void BtnClick_BtnFly(GameObject ga) {
        StartCoroutine(FlyFinish());

        if (FlyByVideo) {
            UIManager._inst.CreateUIPrefab(UIPrefab.UIFlyPanel, null);
        } else {
            UIMainMenu._inst.CoinFromPos = ga.transform.position;
            DataManager._inst.GetFlyProduce(1);
        }
        FirebaseManager._inst.SendEvent(FirebaseEventType.点击飘入广告, string.Empty, string.Empty);
    }
    #endregion

    /// <summary>
    /// Counts down the first flight, and keeps scrolling off every frame until store 2 has a level
    /// above zero.
    /// </summary>
    void Update () {
        if (online_time > 0 ) {
            online_time -= Time.deltaTime;
            if (online_time <= 0) {
                StartCoroutine(SetFly());
            }
        }

        //处理滑动框
        _ScrollView.enabled = DataManager._inst.Get_StoreData(2).GetLevel() > 0;
    }

    /// <summary>
    /// The first Refresh runs before any row exists, so only the money updates; one coroutine then
    /// builds each row for ids 1 to the store count.
    /// </summary>
    public void CreateUIStore () {
        Refresh();

        int iCount = DataManager._inst.Get_StoreDataLength();
        for (int i = 0; i < iCount; i++) {
            StartCoroutine(CreateUIStorePrefab(i + 1));
        }
    }

    /// <summary>
    /// Clones the template under the grid at y = id × 338, so store 3 sits at 1014. Dictionary Add
    /// throws for an id already present, so each id is built once.
    /// </summary>
    IEnumerator CreateUIStorePrefab(int id) {
        yield return new  WaitForEndOfFrame();

        GameObject item = Instantiate(UIStorePrefab.gameObject);
        item.SetActive(true);
        item.transform.name = id.ToString();
        item.transform.SetParent(UIStorePrefabGrid);
        item.transform.localPosition = new Vector3(0, id * 338, 0);
        item.transform.localScale = Vector3.one;

        item.GetComponent<UIStore>().Init(DataManager._inst.Get_StoreData(id));
        Dic_UIStore.Add(id, item.GetComponent<UIStore>());
    }

    public UIText Txt_Money;
    public void Refresh () {
        Txt_Money.NumberText = DataManager._inst.PlayerMoney.ToString();

        foreach (var item in Dic_UIStore) {
            item.Value.Refresh();
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an id whose row has not been created yet.
    /// </summary>
    public UIStore GetUIStore (int store_id) {
        return Dic_UIStore[store_id];
    }

    // Store的*1*10*100*max按键
    void BtnClick_DoubleGrade (GameObject ga) {
        // Cycles ×1, ×10, ×100, Max, then back to ×1; any other value leaves the setting
        // unchanged.
        switch (DataManager._inst._DoubleGradeType) {
            case DoubleGradeType.DoubleGrade_1: {
                SetDoubleGrade(DoubleGradeType.DoubleGrade_10);
            }break;
            case DoubleGradeType.DoubleGrade_10: {
                SetDoubleGrade(DoubleGradeType.DoubleGrade_100);
            }break;
            case DoubleGradeType.DoubleGrade_100: {
                SetDoubleGrade(DoubleGradeType.DoubleGrade_Max);
            }break;
            case DoubleGradeType.DoubleGrade_Max: {
                SetDoubleGrade(DoubleGradeType.DoubleGrade_1);
            }break;
            default:break;
        }
    }
    void SetDoubleGrade (DoubleGradeType doubleGradeType) {
        DataManager._inst._DoubleGradeType = doubleGradeType;
        switch (doubleGradeType) {
            case DoubleGradeType.DoubleGrade_1: {
                Txt_DoubleGrade.text = "×1";
            }break;
            case DoubleGradeType.DoubleGrade_10: {
                Txt_DoubleGrade.text = "×10";
            }break;
            case DoubleGradeType.DoubleGrade_100: {
                Txt_DoubleGrade.text = "×100";
            }break;
            case DoubleGradeType.DoubleGrade_Max: {
                Txt_DoubleGrade.text = "Max";
            }break;
            default:break;
        }
        Refresh();
    }
}
