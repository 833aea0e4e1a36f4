/*
 * Runs the main menu's top and bottom bars: it shows the player's money and the rewarded-video
 * buff countdown, plays coin animations, and switches between the bottom tabs. Awake registers the
 * singleton and subscribes to DataManager's money and time-jump events. Start wires the clicks,
 * selects the Factory tab and starts a coroutine that builds a hidden pool of coin images plus a
 * template for upgrade bursts. A click sets _MenuType, and its setter calls ChangeMenuType only
 * when the value really changes; that method resets every tab visual, highlights the chosen tab,
 * then opens that tab's panel and invokes the matching delegate. ShowCoinFly reads CoinFromPos and
 * CoinNumber as they stand when it runs, and resets CoinFromPos afterwards.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//MainMenu 里的ui部分
public class UIMainMenu : MonoBehaviour
{
    #region 声明

    #region 字段
    /// <summary>
    /// Set in Awake to the instance that woke last; ChangeMenuType reaches Ga_Contect through it.
    /// </summary>
    public static UIMainMenu _inst;

    #region 按钮响应委托
    /// <summary>
    /// Invoked by ChangeMenuType right after the milestone panel is created; the other delegates
    /// below follow the same pattern for their tabs, and a null delegate is simply skipped.
    /// </summary>
    public OpenPanel_Milestone openPanel_Milestone;
    public delegate void OpenPanel_Milestone();

    public OpenPanel_MilestoneList openPanel_MilestoneList;
    public delegate void OpenPanel_MilestoneList();

    public OpenPanel_Personnel openPanel_Personnel;
    public delegate void OpenPanel_Personnel();

    public OpenPanel_Factory openPanel_Factory;
    public delegate void OpenPanel_Factory();

    public OpenPanel_Item openPanel_Item;
    public delegate void OpenPanel_Item();

    public OpenPanel_Video openPanel_Video;
    public delegate void OpenPanel_Video();
    #endregion

    #region 上下UI
    /// <summary>
    /// Parent handed to CreateUIPrefab for every tab panel except Factory, which opens no prefab.
    /// </summary>
    public RectTransform Ga_Contect;

    public RectTransform ImgTop;
    public RectTransform ImgBottom;

    //设置按钮
    public Button BtnSetting;

    public Image ImgCoinBG;
    /// <summary>
    /// Also the template cloned for every pooled coin and every upgrade-burst coin; the clones lose
    /// their Button and their raycast target.
    /// </summary>
    public Button BtnCoinAdd;
    /// <summary>
    /// Shows PlayerMoney through NumberText, and is cloned by ShowCoinFly for the floating amount.
    /// </summary>
    public UIText Txt_Coin;

    public Image ImgDiamondBG;
    public Button BtnDiamondAdd;
    public UIText Txt_Diamond;

    //收益加成
    public Image BtnA;
    /// <summary>
    /// Clicking BtnA selects the Video tab; ChangeMenuType only ever scales ImgChooseA to zero, and
    /// ImgIconA_Choose is enlarged only for the Factory tab.
    /// </summary>
    public Image ImgChooseA;
    public Image ImgIconA;
    public Image ImgIconA_Choose;
    public UIText Txt_BtnA;
    /// <summary>
    /// Shows the remaining rewarded-video multiplied-produce time formatted by ParseTimeA, or
    /// nothing once that time is zero or less.
    /// </summary>
    public UIText Txt_BuffTime;


    /// <summary>
    /// The B group is highlighted for the Item tab.
    /// </summary>
    public Image BtnB;
    public Image ImgChooseB;
    public Image ImgIconB;
    public Image ImgIconB_Choose;
    public UIText Txt_BtnB;

    /// <summary>
    /// The C group is highlighted for both Milestone and MilestoneList.
    /// </summary>
    public Image BtnC;
    public Image ImgChooseC;
    public Image ImgIconC;
    public Image ImgIconC_Choose;
    public UIText Txt_BtnC;

    /// <summary>
    /// The D group is highlighted for the Personnel tab.
    /// </summary>
    public Image BtnD;
    public Image ImgChooseD;
    public Image ImgIconD;
    public Image ImgIconD_Choose;
    public UIText Txt_BtnD;

    /// <summary>
    /// Shown by ShowCoin when PersonnelData.IsHaveCanUpgrade is true, and raised 20 units while the
    /// Personnel tab is selected.
    /// </summary>
    public Image ImgPersonalRed;
    #endregion
    #endregion

    #region 方法

    #region 初始化
    private void Awake()
    {
        _inst = this;

        // Every money change refreshes both the coin text and the personnel red dot.
        DataManager._inst.moneyChange += ShowCoin;

        // A time-jump coin gain plays the coin burst from whatever CoinFromPos and CoinNumber hold
        // at that moment.
        DataManager._inst.timeJumpGetCoin += ShowCoinFly;
    }
    private void Start()
    {
        // On devices UIManager flags as IPhoneX, the coin text and settings button move 50 local
        // units down.
        if (UIManager._inst.Is_IPhoneX)
        {
            Txt_Coin.transform.localPosition += new Vector3(0, -50, 0);
            BtnSetting.transform.localPosition += new Vector3(0, -50, 0);
        }

        #region 按钮添加事件
        EventTriggerListener.Get(BtnSetting.gameObject).onClick = BtnClick;
        EventTriggerListener.Get(BtnA.gameObject).onClick = BtnClick;
        EventTriggerListener.Get(BtnB.gameObject).onClick = BtnClick;
        EventTriggerListener.Get(BtnC.gameObject).onClick = BtnClick;
        EventTriggerListener.Get(BtnD.gameObject).onClick = BtnClick;
        #endregion

        // Keeps the buff text in step whenever the remaining buff time changes.
        DataManager._inst.mulProduceLessTimeChange += ShowBuffTime;

        #region 记录初始状态
        // menuType starts at None, so this assignment passes the setter's change check and runs
        // ChangeMenuType, which applies the Factory highlight and fires openPanel_Factory if it is
        // already assigned.
        _MenuType = MenuType.Factory;
        ShowCoin();
        ShowBuffTime();
        #endregion

        StartCoroutine(createCoin());

    }
    /// <summary>
    /// Builds the coin pool ten coins per frame: after passes at counts 10, 20, 30 and 40 the count
    /// is still 40 or less, so it restarts itself; the fifth pass reaches 50, stops, and builds the
    /// upgrade template.
    /// </summary>
    IEnumerator createCoin()
    {
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < 10; i++)
        {
            // Destroy removes the Button only at the end of the frame, so raycastTarget is
            // switched off straight away as well.
            Image imgCoin = Instantiate(BtnCoinAdd).GetComponent<Image>();
            Destroy(imgCoin.gameObject.GetComponent<Button>());
            imgCoin.raycastTarget = false;
            // Parenting to the button's own parent first makes localPosition match the button; the
            // move to CoinList then keeps that world position.
            imgCoin.transform.SetParent(BtnCoinAdd.transform.parent);
            imgCoin.transform.localPosition = BtnCoinAdd.transform.localPosition;
            imgCoin.transform.localScale = BtnCoinAdd.transform.localScale;
            imgCoin.transform.SetParent(CoinList.transform);
            // The name stores the coin's resting position relative to CoinList; ShowCoinFly parses
            // it back with BigNumber.Vector3_Parse to send the coin home.
            imgCoin.name = imgCoin.transform.localPosition.ToString();
            ListCoin.Add(imgCoin);
            // Pooled coins stay hidden until a burst activates them.
            imgCoin.gameObject.SetActive(false);
        }

        if (ListCoin.Count <= 40)
        {
            StartCoroutine(createCoin());
        }
        else
        {
            CreateBasicUpgrageCoin();
        }
        // Runs once per pass, five times in all.
        ShowBuffTime();
    }

    /// <summary>
    /// Parent of the pooled coins and of the upgrade template, and the frame their stored names
    /// refer to.
    /// </summary>
    public RectTransform CoinList;
    List<Image> ListCoin = new List<Image>();
    /// <summary>
    /// Assigned by CreateBasicUpgrageCoin once the pool is complete; CreateUpgrageCoin clones it,
    /// so it can only run after that.
    /// </summary>
    public GameObject Effect_UpgrageCoin;


    /// <summary>
    /// Builds a template holding 29 coins named "1" to "29" at zero scale, so it stays invisible;
    /// each burst clones it instead of creating coins.
    /// </summary>
    void CreateBasicUpgrageCoin()
    {
        Effect_UpgrageCoin = new GameObject("Effect_UpgrageCoin");
        Effect_UpgrageCoin.transform.SetParent(CoinList.transform);
        for (int i = 1; i < 30; i++)
        {
            Image imgCoin = Instantiate(BtnCoinAdd).GetComponent<Image>();
            Destroy(imgCoin.gameObject.GetComponent<Button>());
            imgCoin.raycastTarget = false;
            imgCoin.transform.localPosition = Vector3.zero;
            imgCoin.transform.localScale = Vector3.zero;

            imgCoin.transform.SetParent(Effect_UpgrageCoin.transform);
            imgCoin.name = i.ToString();
        }
    }

    public void CreateUpgrageCoin(Vector3 btnPos)
    {
        // The clone keeps the child names, which the loop below finds with Find, so those names
        // must stay "1" to "29".
        GameObject effect_UpgrageCoin = GameObject.Instantiate(Effect_UpgrageCoin);
        effect_UpgrageCoin.transform.SetParent(Effect_UpgrageCoin.transform.parent);
        effect_UpgrageCoin.transform.localPosition = Vector3.zero;
        effect_UpgrageCoin.transform.localScale = Vector3.one;
        // Only x and y come from the button's world position; the clone keeps its own z.
        effect_UpgrageCoin.transform.position = new Vector3(btnPos.x, btnPos.y, effect_UpgrageCoin.transform.position.z);

        float time = 0.85f;
        for (int i = 1; i < 30; i++)
        {
            Image imgCoin = effect_UpgrageCoin.transform.Find(i.ToString()).GetComponent<Image>();
            imgCoin.transform.localScale = Vector3.one * 0.6f;


            Vector3[] paths = new Vector3[4];

            // Integer overloads of Random.Range exclude the maximum, so offsetX is -35 to 34 and
            // offsetY is 2 to 34.
            float offsetX = UnityEngine.Random.Range(-35, 35);
            float offsetY = UnityEngine.Random.Range(2, 35);

            // The path rises and then drops; for offsetX 10 and offsetY 20 the points are (20,60),
            // (50,120), (80,60) and (100,-200).
            paths[0] = new Vector3(offsetX * 2, Mathf.Abs(offsetY * 3));
            paths[1] = new Vector3(offsetX * 5, Mathf.Abs(offsetY * 6));
            paths[2] = new Vector3(offsetX * 8, Mathf.Abs(offsetY * 3));
            paths[3] = new Vector3(offsetX * 10, -Mathf.Abs(offsetY * -10));

            imgCoin.transform.DOLocalPath(paths, time, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.OutSine);
            imgCoin.transform.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-180, 180)), time, RotateMode.FastBeyond360);
            // The fade starts at 0.425 s and lasts 0.34 s, so each coin is invisible by 0.765 s,
            // before its 0.85 s path ends.
            imgCoin.DOColor(new Color(1, 1, 1, 0), 0.4f * time).SetDelay(0.5f * time);
        }

        // The whole clone is destroyed 0.1 s after the paths finish.
        Destroy(effect_UpgrageCoin, time + 0.1f);
    }

    /// <summary>
    /// World position the coin burst and floating text start from; reset to zero at the end of
    /// every ShowCoinFly.
    /// </summary>
    public Vector3 CoinFromPos { get; set; }
    /// <summary>
    /// Amount written into the floating text.
    /// </summary>
    public double CoinNumber { get; set; }
    public void ShowCoinFly()
    {
        SoundManager._inst.CreateSound(SoundType.获取金币);
        for (int i = 0; i < ListCoin.Count; i++)
        {
            Image coin = ListCoin[i];
            coin.gameObject.SetActive(true);
            // Killing the transform and color tweens first lets a new burst restart coins that are
            // still flying from an earlier one.
            coin.transform.DOKill();
            coin.DOKill();
            coin.transform.localScale = Vector3.one * 3;
            coin.transform.position = new Vector3(CoinFromPos.x, CoinFromPos.y, coin.transform.position.z);
            coin.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
            coin.color = new Color(1, 1, 1, 1);

            float width = 1000;
            // The scatter target is x in -400 to 400 and y in -450 to 400; r_time staggers each
            // coin by 0.025 to 0.1 s.
            Vector3 pos = new Vector3(UnityEngine.Random.Range(-width * 0.4f, width * 0.4f), UnityEngine.Random.Range(-width * 0.45f, width * 0.4f), 0);
            float r_time = UnityEngine.Random.Range(0.025f, 0.1f);
            // Duration grows with Manhattan distance: a target of (300,-200) gives 500 × 0.0008 =
            // 0.4 s, and the farthest corner gives 0.68 s.
            float time = (Mathf.Abs(pos.x) + Mathf.Abs(pos.y)) * 0.0008f;

            coin.transform.DOScale(Vector3.one, time).SetEase(Ease.OutCirc).SetDelay(r_time);
            coin.transform.DOLocalMove(pos, time).SetEase(Ease.OutCirc).SetDelay(r_time).OnComplete(() =>
            {
                // The return leg is timed the same way; from (300,-200) to a home of (-400,600)
                // the difference is (700,-800), which gives 1.2 s.
                pos -= BigNumber.Vector3_Parse(coin.name);
                time = (Mathf.Abs(pos.x) + Mathf.Abs(pos.y)) * 0.0008f;
                coin.transform.DOLocalMove(BigNumber.Vector3_Parse(coin.name), time).SetDelay(r_time);

                // Once faded, the coin is deactivated and so returns to the pool.
                coin.DOColor(new Color(1, 1, 1, 0), time).SetDelay(r_time + 0.2f).OnComplete(() =>
                {
                    coin.gameObject.SetActive(false);
                });

            });
        }

        //显示播报
        UIText txt_coin = Instantiate(Txt_Coin);
        // The floating amount is a clone of Txt_Coin placed at CoinFromPos: it shrinks from scale
        // 3 to 0.8 in 0.5 s, rises 100 units over 1.5 s, fades from 1.5 s and is destroyed at
        // about 2 s.
        txt_coin.transform.SetParent(Txt_Coin.transform.parent);
        txt_coin.transform.SetAsLastSibling();
        txt_coin.transform.localPosition = Vector3.one;
        txt_coin.transform.position = new Vector3(CoinFromPos.x, CoinFromPos.y, txt_coin.transform.position.z);
        txt_coin.transform.localScale = Vector3.one * 3;
        txt_coin.NumberText = CoinNumber.ToString();

        txt_coin.transform.DOScale(Vector3.one * 0.8f, 0.5f);
        // The start height is read here, after the clone has been moved to CoinFromPos.
        txt_coin.transform.DOLocalMoveY(txt_coin.transform.localPosition.y + 100, 1.5f).SetDelay(0.5f);
        txt_coin.DOColor(new Color(txt_coin.color.r, txt_coin.color.g, txt_coin.color.b, 0), 0.5f).SetDelay(1.5f).OnComplete(() =>
        {
            Destroy(txt_coin.gameObject);
        });
        // A later call with no new origin therefore starts from the world origin.
        CoinFromPos = Vector3.zero;

    }
    #endregion

    #region 按钮响应
    /// <summary>
    /// Matches the clicked object against each button; the tab buttons set _MenuType and send an
    /// analytics event, and that event is still sent when the tab is already selected, though the
    /// setter then reopens nothing.
    /// </summary>
    private void BtnClick(GameObject ga)
    {
        #region 设置按钮
        if (ga == BtnSetting.gameObject)
        {
            // Init is called through UISettingPanel._inst straight after creation, so it depends
            // on that prefab being created first.
            UIManager._inst.CreateUIPrefab(UIPrefab.UISettingPanel);
            UISettingPanel._inst.Init();
        }
        #endregion

        #region 金币加号
        else if (ga == BtnCoinAdd.gameObject)
        {

        }
        #endregion

        #region 钻石加号
        else if (ga == BtnDiamondAdd.gameObject)
        {
            SaveManager._inst.ClearSaveData();
        }
        #endregion

        #region 收益加成
        else if (ga == BtnA.gameObject)
        {
            _MenuType = MenuType.Video;
            FirebaseManager._inst.SendEvent(FirebaseEventType.点击收益加成按钮);
        }
        #endregion

        #region 跳过道具
        else if (ga == BtnB.gameObject)
        {
            _MenuType = MenuType.Item;
            FirebaseManager._inst.SendEvent(FirebaseEventType.点击跳过道具);
        }
        #endregion

        #region 里程碑按钮
        else if (ga == BtnC.gameObject)
        {
            _MenuType = MenuType.Milestone;
            FirebaseManager._inst.SendEvent(FirebaseEventType.点击里程碑按钮);
        }
        #endregion

        #region 人员按钮
        else if (ga == BtnD.gameObject)
        {
            _MenuType = MenuType.Personnel;
            FirebaseManager._inst.SendEvent(FirebaseEventType.点击人员按钮);
        }
        #endregion
    }
    #endregion

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            ShowCoinFly();
        }
    }

    #region 方法
    /// <summary>
    /// Reads the remaining time twice: once for the check and once to format it.
    /// </summary>
    private void ShowBuffTime()
    {
        if (DataManager._inst.GetRewardedVideoMulProduceLessTime() > 0)
        {
            Txt_BuffTime.text = UIManager._inst.ParseTimeA(DataManager._inst.GetRewardedVideoMulProduceLessTime());
        }
        else
        {
            Txt_BuffTime.text = string.Empty;
        }
    }
    #endregion

    #region 枚举
    /// <summary>
    /// None is the default value of menuType, so the first assignment of any other value always
    /// triggers ChangeMenuType.
    /// </summary>
    public enum MenuType
    {
        None,
        Milestone,
        MilestoneList,
        Personnel,
        Factory,
        Item,
        Video,
    }

    MenuType menuType;
    public MenuType _MenuType
    {
        get { return menuType; }
        set
        {
            // Setting the current value does nothing, so to reopen the same panel the value has to
            // change first.
            if (menuType != value)
            {
                menuType = value;
                ChangeMenuType();
            }
        }
    }

    /// <summary>
    /// Works in two passes: the first resets and then applies the highlights, the second opens the
    /// panel and invokes the delegate.
    /// </summary>
    void ChangeMenuType()
    {
        #region 初始化
        ImgChooseA.transform.localScale = Vector3.zero;
        ImgChooseB.transform.localScale = Vector3.zero;
        ImgChooseC.transform.localScale = Vector3.zero;
        ImgChooseD.transform.localScale = Vector3.zero;

        ImgIconA_Choose.transform.localScale = Vector3.zero;
        ImgIconB_Choose.transform.localScale = Vector3.zero;
        ImgIconC_Choose.transform.localScale = Vector3.zero;
        ImgIconD_Choose.transform.localScale = Vector3.zero;

        Txt_BtnA.text = string.Empty;
        Txt_BtnB.text = string.Empty;
        Txt_BtnC.text = string.Empty;
        Txt_BtnD.text = string.Empty;

        ImgIconB.transform.localScale = Vector3.one;
        ImgIconC.transform.localScale = Vector3.one;
        ImgIconD.transform.localScale = Vector3.one;

        // Unselected icons rest at y -1.53; the selected icon is lifted to y 45 at scale 1.
        float offsetY = -1.53f;
        ImgIconB.transform.localPosition = new Vector3(0, offsetY, 0);
        ImgIconC.transform.localPosition = new Vector3(0, offsetY, 0);
        ImgIconD.transform.localPosition = new Vector3(0, offsetY, 0);

        offsetY = 45f;
        float scale = 1;

        ImgPersonalRed.transform.localPosition = new Vector3(65, 45, 0);
        #endregion

        switch (menuType)
        {
            #region 里程碑
            // Milestone and MilestoneList share the C highlight but open different panels in the
            // second switch.
            case MenuType.Milestone:
            case MenuType.MilestoneList:
                {
                    ImgChooseC.transform.localScale = Vector3.one;
                    ImgIconC_Choose.transform.localScale = Vector3.one;
                    Txt_BtnC.text = "MILESTONE";
                    ImgIconC.transform.localPosition = new Vector3(0, offsetY, 0);
                    ImgIconC.transform.localScale = Vector3.one * scale;
                }
                break;
            #endregion

            #region 人员
            case MenuType.Personnel:
                {
                    ImgChooseD.transform.localScale = Vector3.one;
                    ImgIconD_Choose.transform.localScale = Vector3.one;
                    Txt_BtnD.text = "PERSONNEL";
                    ImgIconD.transform.localPosition = new Vector3(0, offsetY, 0);
                    ImgIconD.transform.localScale = Vector3.one * scale;

                    ImgPersonalRed.transform.localPosition = new Vector3(65, 45 + 20, 0);
                }
                break;
            #endregion

            #region 基地
            // Factory only enlarges ImgIconA_Choose, with no label and no lifted icon.
            case MenuType.Factory:
                {
                    ImgIconA_Choose.transform.localScale = Vector3.one;
                }
                break;
            #endregion

            #region 道具
            case MenuType.Item:
                {
                    ImgChooseB.transform.localScale = Vector3.one;
                    ImgIconB_Choose.transform.localScale = Vector3.one;
                    Txt_BtnB.text = "ITEM";
                    ImgIconB.transform.localPosition = new Vector3(0, offsetY, 0);
                    ImgIconB.transform.localScale = Vector3.one * scale;
                }
                break;
            #endregion

            #region 广告
            case MenuType.Video:
                {
                    ImgIconA_Choose.transform.localScale = Vector3.zero;
                }
                break;
            #endregion

            default:
                break;
        }

        switch (menuType)
        {
            #region 里程碑
            case MenuType.Milestone:
                {
                    UIManager._inst.CreateUIPrefab(UIPrefab.UIMilestonePanel, _inst.Ga_Contect);
                    if (openPanel_Milestone != null) openPanel_Milestone();
                }
                break;
            #endregion

            #region 里程碑列表
            case MenuType.MilestoneList:
                {
                    UIManager._inst.CreateUIPrefab(UIPrefab.UIMilestoneListPanel, _inst.Ga_Contect);
                    if (openPanel_MilestoneList != null) openPanel_MilestoneList();
                }
                break;
            #endregion

            #region 人员
            case MenuType.Personnel:
                {
                    UIManager._inst.CreateUIPrefab(UIPrefab.UIPersonnelPanel, _inst.Ga_Contect);
                    if (openPanel_Personnel != null) openPanel_Personnel();
                }
                break;
            #endregion

            #region 基地
            // Factory opens no prefab; it hides the settings, offline-produce and fly panels, but
            // only those whose singleton still exists.
            case MenuType.Factory:
                {
                    if (openPanel_Factory != null) openPanel_Factory();
                    if (UISettingPanel._inst) UISettingPanel._inst.gameObject.SetActive(false);
                    if (UIOfflineProducePanel._inst) UIOfflineProducePanel._inst.gameObject.SetActive(false);
                    if (UIFlyPanel._inst) UIFlyPanel._inst.gameObject.SetActive(false);
                }
                break;
            #endregion

            #region 道具
            case MenuType.Item:
                {
                    UIManager._inst.CreateUIPrefab(UIPrefab.UIItemPanel, _inst.Ga_Contect);
                    if (openPanel_Item != null) openPanel_Item();
                }
                break;
            #endregion

            #region 广告
            case MenuType.Video:
                {
                    UIManager._inst.CreateUIPrefab(UIPrefab.UIVideoPanel, _inst.Ga_Contect);
                    if (openPanel_Video != null) openPanel_Video();
                }
                break;
            #endregion

            default:
                break;
        }

    }
    #endregion

    /// <summary>
    /// 刷新金钱
    /// </summary>
    public void ShowCoin()
    {
        // The red dot is recomputed here too, so it follows every money change.
        Txt_Coin.NumberText = DataManager._inst.PlayerMoney.ToString();
        ImgPersonalRed.gameObject.SetActive(PersonnelData.IsHaveCanUpgrade());
    }

    /// <summary>
    /// 里程碑ID
    /// </summary>
    public int MilestoneListStoreID { get; set; }
    #endregion
    #endregion
}
