/*
 * Drives the item screen, a scrolling two-column grid of item cards that each offer a time jump in
 * exchange for a rewarded video. Awake builds the cards once from ItemData, using only items whose
 * is_show is 0 or 2. It also hooks the main menu's open events, so the item tab slides the panel
 * in and the other tabs slide it out, and it listens for ad readiness and cooldown changes.
 * Clicking a card stores its id in chooseItemId and starts an ItemA video. When that video
 * finishes, TrueTimeJump advances time by the item's effect_number hours, grants offline produce,
 * uses the item and refreshes the cards.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UIMainMenu;

public class UIItemPanel : MonoBehaviour
{
    public static UIItemPanel _inst;
    public Image ImgBlackBG;
    public Image ImgBG;

    public UIText Txt_Item;
    public RectTransform Content;
    public RectTransform UIItemPrefabGrid;
    public UIItemPrefab UIItemPrefab;
    public Image BtnClose;

    /// <summary>
    /// Resting Y of ImgBG, worked out on the first show; 0 means it has not been computed yet.
    /// </summary>
    public int base_y;
    /// <summary>
    /// True while the hide tween runs; repeated HidePanel calls return early until the fade
    /// completes.
    /// </summary>
    bool Hiding;

    /// <summary>
    /// Keyed by item_id; each card's GameObject name also holds the id, which the refresh methods
    /// parse back.
    /// </summary>
    private Dictionary<int, UIItemPrefab> Dic_ItemPrefab = new Dictionary<int, UIItemPrefab>();
    /// <summary>
    /// Bottom offset of Content computed in CreateItemList and restored on every show.
    /// </summary>
    float content_Y;
    private void Awake()
    {
        if (AdsManager.inst)
        {
            AdsManager.inst.rewardedVideoReady += RefreshCDTime;
            AdsManager.inst.rewardedVideoFinish += WatchVideoFinish;
        }
        _inst = this;
        CreateItemList();
        // Every other main menu tab hides this panel and only the item tab shows it.
        UIMainMenu._inst.openPanel_Video += HidePanel;
        UIMainMenu._inst.openPanel_Milestone += HidePanel;
        UIMainMenu._inst.openPanel_Personnel += HidePanel;
        UIMainMenu._inst.openPanel_Factory += HidePanel;
        UIMainMenu._inst.openPanel_Item += ShowPanel;
        ItemData.timeChange += RefreshCDTime;
        // Raises the bottom edge of Content's grandparent by ScreenDisA.
        var _rectTrans = Content.transform.parent.parent.GetComponent<RectTransform>();
        _rectTrans.offsetMin = new Vector2(_rectTrans.offsetMin.x,
            _rectTrans.offsetMin.y + UIManager._inst.ScreenDisA);
    }
    private void OnDestroy()
    {
        // The static ItemData event would otherwise keep calling into this destroyed panel.
        ItemData.timeChange -= RefreshCDTime;
        if (AdsManager.inst)
        {
            AdsManager.inst.rewardedVideoReady -= RefreshCDTime;
            AdsManager.inst.rewardedVideoFinish -= WatchVideoFinish;
        }
    }
    void WatchVideoFinish(AdsManager.RVSource source)
    {
        if (source == AdsManager.RVSource.ItemA)
        {
            TrueTimeJump();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        UIItemPrefabGrid.transform.localScale = Vector3.one;
        // Only the template is hidden here; the clones made earlier in Awake were each activated
        // and scaled explicitly.
        UIItemPrefab.transform.localScale = Vector3.zero;
        UIItemPrefab.gameObject.SetActive(false);
        EventTriggerListener.Get(BtnClose.gameObject).onClick = BtnClick_BtnClose;
    }
    private void BtnClick_BtnClose(GameObject ga)
    {
        Debug.Log("123");
        UIMainMenu._inst._MenuType = MenuType.Factory;
    }
    void ShowPanel()
    {
        // Sets Content's top to 0 and its bottom to content_Y, so the list reopens at its top with
        // the height computed at build time.
        Content.offsetMax = new Vector2(Content.offsetMax.x, 0);
        Content.offsetMin = new Vector2(Content.offsetMin.x, content_Y);

        Hiding = false;

        ImgBlackBG.DOKill();
        ImgBG.transform.DOKill();
        ImgBlackBG.color = new Color(0, 0, 0, 0);
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0.7f), 0.5f);
        if (base_y == 0)
        {
            // For example, with ImgBG at Y 200 and ScreenDisA 50, base_y is 150; the panel then
            // starts at -1350 and rises to 150 over 0.25 s after 0.15 s.
            base_y = (int)(ImgBG.transform.localPosition.y - UIManager._inst.ScreenDisA);
        }
        ImgBG.transform.localPosition = new Vector3(0, base_y - 1500, 0);
        ImgBG.transform.DOLocalMoveY(base_y, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.15f);
        #region 物品
        int indexA = 0;
        // Staggered pop-in in the dictionary's enumeration order: card n (counting from 1) starts
        // scaling after 0.1 + 0.1·n s, so the first at 0.2 s and the second at 0.3 s.
        foreach (var item in Dic_ItemPrefab)
        {
            indexA++;
            UIItemPrefab prefab = item.Value;
            prefab.transform.localEulerAngles = new Vector3(0, 0, 0);
            prefab.transform.localScale = Vector3.zero;
            prefab.transform.DOScale(Vector3.one, 0.35f).SetDelay(0.1f + indexA * 0.1f).OnComplete(delegate ()
            {

            });
        }
        // Recomputes each card's time-jump value and button state on every open.
        RefreshItemList();
        #endregion
        SoundManager._inst.CreateSound(SoundType.界面展开);
    }
    void HidePanel()
    {
        if (Hiding)
        {
            return;
        }
        Hiding = true;
        ImgBlackBG.DOKill();
        ImgBG.transform.DOKill();
        // The black overlay fades over 0.25 s after a 0.35 s delay (0.6 s in total), while ImgBG
        // slides down over 0.5 s; deactivation waits for the fade, so the slide has finished.
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0), 0.25f).SetDelay(0.35f).OnComplete(delegate ()
        {
            Hiding = false;
            gameObject.SetActive(false);
        });
        ImgBG.transform.DOLocalMoveY(base_y - 1500, 0.5f).SetEase(Ease.Linear);
    }
    void CreateItemList()
    {
        int index = 0;
        // Index counts only the shown items: an even index sits at x -179.42 and an odd one at
        // +179.42, and each row (index/2) is 438 lower than 326.5. The third card (index 2)
        // therefore lands at (-179.42, -111.5).
        foreach (var itemState in ItemData.GetDic_ItmeData())
        {
            CSVScriptList.item item = itemState.Value._item;
            if (item.is_show == 0 || item.is_show == 2)
            {
                UIItemPrefab itemPrefab = Instantiate(UIItemPrefab);
                itemPrefab.gameObject.SetActive(true);
                itemPrefab.name = item.item_id.ToString();
                itemPrefab.transform.SetParent(UIItemPrefabGrid);
                itemPrefab.transform.localScale = Vector3.one;
                itemPrefab.transform.localPosition = new Vector3((index % 2 == 0 ? -1 : 1) * 179.42f, 326.5f - (index / 2) * 438f);
                itemPrefab.transform.localEulerAngles = Vector3.zero;
                index++;

                // Index has already been incremented, so from the fifth card onward each card
                // lowers Content's bottom by 250; six cards give -500.
                if (index > 4)
                {
                    Content.offsetMin = new Vector2(Content.offsetMin.x, Content.offsetMin.y - 250);
                    content_Y = Content.offsetMin.y;
                }
                // Dictionary.Add throws on a duplicate item_id.
                Dic_ItemPrefab.Add(item.item_id, itemPrefab);

                var btn = itemPrefab.Btn_WatchVideo;
                // The button name carries the item id for BtnClick_WatchVideo, and btn is declared
                // inside the loop, so each closure sees its own button.
                btn.name = item.item_id.ToString();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(delegate ()
                {
                    BtnClick_WatchVideo(btn.transform.gameObject);
                });
                // Restarts the ring effects: BG2 spins a full turn in 5 s and BG3 spins the
                // opposite way in 3.5 s, endlessly, while both pulse their alpha down to 0.25.
                itemPrefab.ImgItemIconBG2.transform.DOKill();
                itemPrefab.ImgItemIconBG3.transform.DOKill();
                itemPrefab.ImgItemIconBG3.DOKill();
                itemPrefab.ImgItemIconBG3.DOKill();
                itemPrefab.ImgItemIconBG2.transform.localEulerAngles = Vector3.zero;
                itemPrefab.ImgItemIconBG3.transform.localEulerAngles = Vector3.zero;
                itemPrefab.ImgItemIconBG2.transform.DORotate(new Vector3(0, -90, itemPrefab.ImgItemIconBG2.transform.localEulerAngles.z + 360), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                itemPrefab.ImgItemIconBG3.transform.DORotate(new Vector3(0, -90, itemPrefab.ImgItemIconBG3.transform.localEulerAngles.z - 360), 3.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                itemPrefab.ImgItemIconBG2.color = Color.white;
                itemPrefab.ImgItemIconBG2.DOColor(new Color(1, 1, 1, 0.25f), 1.25f).SetLoops(-1, LoopType.Yoyo);
                itemPrefab.ImgItemIconBG3.color = Color.yellow;
                itemPrefab.ImgItemIconBG3.DOColor(new Color(1, 1, 1, 0.25f), 0.75f).SetLoops(-1, LoopType.Yoyo);
                itemPrefab.TXT_ItemName.text = item.item_dec;
                itemPrefab.TXT_ItemDes.text = string.Empty;
                // Icon path is Sprite/Item/<item_id> under Resources.
                itemPrefab.ImgItemIcon.sprite = Resources.Load<Sprite>(string.Format("Sprite/Item/{0}", item.item_id));
                itemPrefab.ImgItemIcon.SetNativeSize();
            }
        }
        // After all cards, the bottom is lowered by ScreenDisA as well, and this value overwrites
        // any content_Y set in the loop.
        Content.offsetMin = new Vector2(Content.offsetMin.x, Content.offsetMin.y - UIManager._inst.ScreenDisA);
        content_Y = Content.offsetMin.y;
    }
    void RefreshItemList()
    {
        foreach (var item in Dic_ItemPrefab)
        {
            UIItemPrefab itemPrefab = item.Value;
            ItemState itemState = ItemData.GetDic_ItmeData()[int.Parse(itemPrefab.name)];
            // effect_number is read as hours and converted to seconds, so "2" gives 7200 for
            // WantTimeJump, whose result is shown on the card.
            float _timeAdd = (float.Parse(itemState._item.effect_number) * 60 * 60);
            double _timeA = DataManager._inst.WantTimeJump(_timeAdd);
            itemPrefab.TXT_ItemDes.NumberText = string.Format("{0}", _timeA);
        }
        RefreshCDTime();
    }
    public void RefreshCDTime()
    {
        foreach (var item in Dic_ItemPrefab)
        {
            UIItemPrefab itemPrefab = item.Value;
            ItemState itemState = ItemData.GetDic_ItmeData()[int.Parse(itemPrefab.name)];
            ColorBlock OriginalC = itemPrefab.Btn_WatchVideo.colors;
            float GrayColorNun = 0.5f;
            Color grayColor = new Color(GrayColorNun, GrayColorNun, GrayColorNun, 1f);
            // The cooldown takes priority and shows the remaining time, then an unready ad grays
            // the button; with no AdsManager at all, the button stays enabled.
            if (itemState.LessCDTime > 0)
            {
                itemPrefab.TXT_WatchVideo.text = UIManager._inst.ParseTimeA(itemState.LessCDTime);
                UIManager._inst.SetColor_Gray(itemPrefab.Btn_WatchVideo.transform);
                itemPrefab.Btn_WatchVideo.image.raycastTarget = false;

            }
            else if (AdsManager.inst && !AdsManager.inst.IsRewardedVideoAdReady())
            {
                itemPrefab.TXT_WatchVideo.text = "WAIT FOR REWARDED VIDEO";
                UIManager._inst.SetColor_Gray(itemPrefab.Btn_WatchVideo.transform);
                itemPrefab.Btn_WatchVideo.image.raycastTarget = false;

            }
            else
            {
                itemPrefab.TXT_WatchVideo.text = "WATCH VIDEO";
                UIManager._inst.SetColor_Normal(itemPrefab.Btn_WatchVideo.transform);
                itemPrefab.Btn_WatchVideo.image.raycastTarget = true;
            }

            itemPrefab.Btn_WatchVideo.colors = OriginalC;
        }
    }

    /// <summary>
    /// Set on click and read when the ItemA video finishes, so a second click before that changes
    /// which item is applied.
    /// </summary>
    int chooseItemId;
    private void BtnClick_WatchVideo(GameObject ga)
    {
        chooseItemId = int.Parse(ga.name);
        // A card still on cooldown ignores clicks even if its button was reachable.
        if (ItemData.GetDic_ItmeData()[chooseItemId].LessCDTime > 0)
        {
            return;
        }
        if (AdsManager.inst && AdsManager.inst.IsRewardedVideoAdReady())
        {
            SoundManager._inst.CreateSound(SoundType.按钮点击A);
            AdsManager.inst.ShowRewardedVideoAd(AdsManager.RVSource.ItemA);
        }
    }
    void TrueTimeJump()
    {
        // For example, effect_number "0.5" becomes 1800 seconds.
        float _timeA = float.Parse(ItemData.GetDic_ItmeData()[chooseItemId]._item.effect_number) * 60 * 60;
        DataManager._inst.TimeJump(_timeA);
        // Order: jump time, grant offline produce with multiplier 1, use the item, then refresh
        // the descriptions and buttons.
        DataManager._inst.GetOfflineProduce(1);
        ItemData.UseItem(chooseItemId);
        RefreshItemList();
    }
}
