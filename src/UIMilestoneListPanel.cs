/*
 * Shows the milestone tiles for the store whose ID UIMainMenu holds in MilestoneListStoreID, three
 * per row, using a pool of at most 28 tiles that are recycled as the content scrolls. Awake builds
 * the pool and hooks the panel to the main menu's open events; ShowPanel animates it in and calls
 * RefreshMilestoneList, which sets storeData and store_Levels before any tile is filled. While
 * showing, Update reads the scroll direction and fires dragUp or dragDown every frame, and each
 * tile checks its own world y and may ask the panel to move it to the other end of Work_PrefabList
 * under a new slot number.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMilestoneListPanel : MonoBehaviour
{
    public static UIMilestoneListPanel _inst;

    public Image ImgBlackBG;
    public Image ImgBG;
    public UIText Txt_MilestoneList;

    public RectTransform Content;
    public RectTransform UIMilestoneListPrefabGrid;
    public UIMilestoneListPrefab UIMilestoneListPrefab;
    public Image BtnClose;

    /// <summary>
    /// Pool tiles keyed by their 1-based creation slot; the keys stay fixed while the tiles' names
    /// change with recycling.
    /// </summary>
    Dictionary<int, UIMilestoneListPrefab> Dic_MilestoneListPrefab = new Dictionary<int, UIMilestoneListPrefab>();

    /// <summary>
    /// Tiles in slot order, first is topmost; each tile's name is its current 1-based slot, so the
    /// first and last names bound the shown range.
    /// </summary>
    public List<UIMilestoneListPrefab> Work_PrefabList = new List<UIMilestoneListPrefab>();

    /// <summary>
    /// Last seen Content.offsetMax.y, used only to tell the scroll direction between frames.
    /// </summary>
    float base_content_y;
    bool isUp;

    public delegate void DragUp();
    public DragUp dragUp;
    public delegate void DragDown();
    public DragDown dragDown;

    /// <summary>
    /// World-space y limits past which a tile is recycled, computed once in CreateMilestoneList.
    /// </summary>
    float AutoMove_Top;

    float AutoMove_Bottom;

    void Awake()
    {
        _inst = this;
        CreateMilestoneList();

        UIMainMenu._inst.openPanel_Video += HidePanel;
        UIMainMenu._inst.openPanel_MilestoneList += ShowPanel;
        UIMainMenu._inst.openPanel_Milestone += HidePanel;
        UIMainMenu._inst.openPanel_Personnel += HidePanel;
        UIMainMenu._inst.openPanel_Factory += HidePanel;
        UIMainMenu._inst.openPanel_Item += HidePanel;

        showing = false;

        // Short screens shrink the background by 0.00043 per missing pixel: a height of 1200 is
        // 144 short and gives a scale of about 0.938.
        if (UIManager._inst.ScreenHeight < 1344)
        {
            var dif = 1344 - UIManager._inst.ScreenHeight;
            ImgBG.transform.localScale = Vector3.one * (1 - dif * 0.00043f);
        }
    }

    void Start()
    {
        // The template stays hidden at scale zero; clones get scale one and are activated in
        // CreateMilestoneList.
        UIMilestoneListPrefab.transform.localScale = Vector3.one;
        UIMilestoneListPrefab.transform.localScale = Vector3.zero;
        UIMilestoneListPrefab.gameObject.SetActive(false);
        EventTriggerListener.Get(BtnClose.gameObject).onClick = BtnClick_BtnClose;


        Content.parent.GetComponent<Mask>().enabled = true;
    }

    float content_Y;

    void Update()
    {
        if (!showing)
            return;

        // The direction only changes when the offset actually moves; on a still frame isUp keeps
        // its last value, so the matching event still fires. Before any movement isUp is false and
        // dragDown fires.
        if (base_content_y < Content.offsetMax.y)
        {
            base_content_y = Content.offsetMax.y;
            isUp = true;
        }
        else if (base_content_y > Content.offsetMax.y)
        {
            base_content_y = Content.offsetMax.y;
            isUp = false;
        }
        if (isUp)
        {
            if (dragUp != null)
            {
                dragUp();
            }
        }
        else
        {
            if (dragDown != null)
            {
                dragDown();
            }
        }
    }

    void BtnClick_BtnClose(GameObject ga)
    {
        UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Milestone;
    }

    bool showing;
    bool Hiding;

    void ShowPanel()
    {
        Content.offsetMax = new Vector2(Content.offsetMax.x, 0);
        Content.offsetMin = new Vector2(Content.offsetMin.x, content_Y);

        Hiding = false;
        ImgBlackBG.DOKill();
        ImgBG.transform.DOKill();
        ImgBlackBG.color = new Color(0, 0, 0, 0);
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0.7f), 0.5f);
        ImgBG.transform.localPosition = new Vector3(0, -1700, 0);
        // showing turns true only once the background has landed, 0.4 s after the call, so Update
        // does no recycling during the entrance.
        ImgBG.transform.DOLocalMoveY(-7.14f, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.15f).OnComplete(
            () =>
            {
                showing = true;
            });

        int a = 0;
        // Tiles pop in one after another: the a-th starts after 0.1 + a × 0.05 s, so the first at
        // 0.15 s and the 28th at 1.5 s.
        foreach (var keyValuePair in Dic_MilestoneListPrefab)
        {
            a++;
            var prefab = keyValuePair.Value;
            prefab.transform.localEulerAngles = new Vector3(0, -90, 0);
            prefab.transform.localScale = Vector3.zero;
            prefab.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.1f + a * 0.05f);
            prefab.transform.DORotate(Vector3.zero, 0.5f).SetDelay(0.1f + a * 0.05f);
        }


        // Renames, places and fills every tile for the current store, so the tiles animating in
        // already show its data.
        RefreshMilestoneList();
        SoundManager._inst.CreateSound(SoundType.界面展开);
    }

    void HidePanel()
    {
        // showing is cleared before the Hiding check, so recycling stops even when a hide is
        // already running.
        showing = false;
        if (Hiding)
            return;
        Hiding = true;
        ImgBlackBG.DOKill();
        ImgBG.transform.DOKill();
        // The panel deactivates itself only after the fade ends, 0.6 s in, which also clears
        // Hiding for the next show.
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0), 0.25f).SetDelay(0.35f).OnComplete(() => { Hiding = false; gameObject.SetActive(false); });
        ImgBG.transform.DOLocalMoveY(-1700, 0.5f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Moves the topmost tile to the slot after the last one; ignored when the last slot already
    /// reaches store_Levels.Count or the tile is not first. With the last tile named 28 and 30
    /// levels, the tile becomes 29 and sits at index 28, row 9 column 1, at (0, -2079).
    /// </summary>
    public void EnterFreePrefabFromTop(UIMilestoneListPrefab prefab)
    {
        if (int.Parse(Work_PrefabList[Work_PrefabList.Count - 1].name) >= store_Levels.Count)
            return;

        if (Work_PrefabList.IndexOf(prefab) != 0)
            return;

        Work_PrefabList.Remove(prefab);

        int slot = int.Parse(Work_PrefabList[Work_PrefabList.Count - 1].name) + 1;
        prefab.name = slot.ToString();
        SetPrefabPos(prefab, slot - 1);
        SetPrefabData(prefab);

        Work_PrefabList.Add(prefab);
    }

    /// <summary>
    /// Mirror of EnterFreePrefabFromTop: moves the bottom tile to the slot before the first, unless
    /// the first slot is already 1. With the first tile named 5, this tile becomes 4 and is
    /// inserted at the front.
    /// </summary>
    public void EnterFreePrefabFromBottom(UIMilestoneListPrefab prefab)
    {
        if (int.Parse(Work_PrefabList[0].name) <= 1)
            return;

        if (prefab != Work_PrefabList[Work_PrefabList.Count - 1])
            return;

        Work_PrefabList.Remove(prefab);
        int slot = int.Parse(Work_PrefabList[0].name) - 1;
        prefab.name = slot.ToString();
        SetPrefabPos(prefab, slot - 1);
        SetPrefabData(prefab);
        Work_PrefabList.Insert(0, prefab);
    }

    /// <summary>
    /// Takes a 0-based index and places it on a three-column grid, 215 apart across and 216 apart
    /// down; index 4 gives row 1, column 1, at (0, -351).
    /// </summary>
    void SetPrefabPos(UIMilestoneListPrefab prefab, int number)
    {
        var row = number / 3;
        var col = number % 3;

        prefab.transform.localPosition = new Vector3((-215 + 215 * col), (-135 - 216 * row), 0);
    }

    void CreateMilestoneList()
    {
        // A throwaway object turns the grid-local heights 414 and -1494 into world y values, the
        // thresholds every tile compares its own world y against.
        GameObject guideTopCreateUi = new GameObject();
        guideTopCreateUi.transform.SetParent(UIMilestoneListPrefabGrid);
        guideTopCreateUi.transform.localPosition = new Vector3(0, 414, 0);
        AutoMove_Top = guideTopCreateUi.transform.position.y;

        guideTopCreateUi.transform.localPosition = new Vector3(0, -1494, 0);
        AutoMove_Bottom = guideTopCreateUi.transform.position.y;
        Destroy(guideTopCreateUi);

        // The pool size follows the longest level list of any store but is capped at 28 tiles;
        // beyond that the loop creates nothing and recycling covers the rest.
        int count = 0;
        foreach (var keyValuePair in DataManager._inst.GetDic_StoreData())
        {
            var levelUpNext = keyValuePair.Value.GetStoreBuffList().Count;
            if (count <= levelUpNext)
                count = levelUpNext;
        }

        int index = 0;
        for (int i = 0; i < count; i++)
        {
            var row = i / 3;
            var col = i % 3;

            if (Dic_MilestoneListPrefab.Count >= 28)
                continue;

            UIMilestoneListPrefab prefab = Instantiate(UIMilestoneListPrefab);
            prefab.gameObject.SetActive(true);
            prefab.name = (i + 1).ToString();
            prefab.transform.SetParent(UIMilestoneListPrefabGrid);
            prefab.transform.localScale = Vector3.one;

            SetPrefabPos(prefab, i);
            prefab.transform.localEulerAngles = Vector3.zero;

            index++;
            Dic_MilestoneListPrefab.Add(i + 1, prefab);
            prefab.AutoMove_Top = AutoMove_Top;
            prefab.AutoMove_Bottom = AutoMove_Bottom;
            // Every tile subscribes to both events, so each Update call reaches all of them.
            dragUp += prefab.DragUp;
            dragDown += prefab.DragDown;
        }
    }

    /// <summary>
    /// Needs storeData and store_Levels from RefreshMilestoneList. Slot n shows level entry n - 1;
    /// slots past the list are hidden and return false.
    /// </summary>
    bool SetPrefabData(UIMilestoneListPrefab prefab)
    {
        int level = int.Parse(prefab.name) - 1;
        if (level >= store_Levels.Count)
        {
            prefab.gameObject.SetActive(false);
            return false;
        }
        prefab.gameObject.SetActive(true);
        prefab.ImgMilestoneListIcon.sprite = Resources.Load<Sprite>(string.Format("Sprite/fac/{0}_1", storeData.GetID()));
        prefab.ImgMilestoneListIcon.SetNativeSize();

        // Reached levels hide the lock by scaling it to zero and use normal colors; unreached ones
        // show it at full size and turn the tile gray.
        if (storeData.GetLevel() >= int.Parse(store_Levels[level].store_levelup))
        {
            prefab.ImgLock.gameObject.SetActive(true);
            prefab.ImgLock.transform.localScale = Vector3.zero;
            prefab.ImgLockBlack.gameObject.SetActive(false);
            prefab.TXT_Level.text = store_Levels[level].store_levelup;
            prefab.TXT_MilestoneListDes1.text = store_Levels[level].attribute_dec;
            UIManager._inst.SetColor_Normal(prefab.transform);
        }
        else
        {
            prefab.ImgLock.gameObject.SetActive(true);
            prefab.ImgLock.transform.localScale = Vector3.one;
            prefab.ImgLockBlack.gameObject.SetActive(false);
            prefab.TXT_Level.text = store_Levels[level].store_levelup;
            prefab.TXT_MilestoneListDes1.text = store_Levels[level].attribute_dec;
            UIManager._inst.SetColor_Gray(prefab.transform);
        }
        return true;
    }

    List<CSVScriptList.store_level> store_Levels;
    StoreData storeData;
    /// <summary>
    /// Resets the scroll and refills the pool for the store selected in UIMainMenu, giving tiles
    /// slots 1, 2, 3 and so on in dictionary order.
    /// </summary>
    void RefreshMilestoneList()
    {
        Work_PrefabList.Clear();

        storeData = DataManager._inst.Get_StoreData(UIMainMenu._inst.MilestoneListStoreID);

        store_Levels = storeData.GetStoreBuffList();

        Content.offsetMax = new Vector2(Content.offsetMax.x, 0);
        Content.offsetMin = new Vector2(Content.offsetMin.x, 0);

        // Rows beyond four lengthen the content by 235 each: 20 levels give 6 rows and an
        // offsetMin.y of -470. content_Y is only updated here, otherwise it keeps its earlier
        // value.
        var rows = store_Levels.Count / 3;
        if (rows > 4)
        {
            Content.offsetMin = new Vector2(Content.offsetMin.x, Content.offsetMin.y - (rows - 4) * 235);
            content_Y = Content.offsetMin.y;
        }

        int i = 0;
        foreach (var keyValuePair in Dic_MilestoneListPrefab)
        {
            var prefab = keyValuePair.Value;
            prefab.name = (i + 1).ToString();
            Work_PrefabList.Add(prefab);
            SetPrefabPos(prefab, i);
            // Tiles whose slot exceeds the store's level count are hidden by SetPrefabData.
            SetPrefabData(prefab);
            i++;
        }
    }
}
