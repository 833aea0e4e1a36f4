/*
 * Lists every store from DataManager as one row, built once in Awake with endless icon-ring
 * animations, and shows each store's next upgrade cost and reward. UIMainMenu's open events drive
 * ShowPanel and HidePanel; ShowPanel slides the panel in, animates the rows and calls
 * RefreshMilestoneList. A row's View button writes the store ID into
 * UIMainMenu.MilestoneListStoreID and switches the menu to MilestoneList, which the list panel
 * answers by showing that store's levels.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMilestonePanel : MonoBehaviour
{
    public static UIMilestonePanel _inst;

    public Image ImgBlackBG;
    public Image ImgBG;
    public UIText Txt_Milestone;

    public RectTransform Content;
    public RectTransform UIMilestonePrefabGrid;
    public UIMilestonePrefab UIMilestonePrefab;
    public Image BtnClose;
    Dictionary<int, UIMilestonePrefab> Dic_MilestonePrefab = new Dictionary<int, UIMilestonePrefab>();

    void Awake()
    {
        _inst = this;
        CreateMilestoneList();

        UIMainMenu._inst.openPanel_Milestone += ShowPanel;
        UIMainMenu._inst.openPanel_Personnel += HidePanel;
        UIMainMenu._inst.openPanel_Factory += HidePanel;
        UIMainMenu._inst.openPanel_Item += HidePanel;
        UIMainMenu._inst.openPanel_Video += HidePanel;
        // The grandparent of Content has its bottom edge raised by ScreenDisA to fit the screen.
        var rect = Content.transform.parent.parent.GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(rect.offsetMin.x, rect.offsetMin.y + UIManager._inst.ScreenDisA);
    }

    void Start()
    {
        UIMilestonePrefab.transform.localScale = Vector3.one;
        UIMilestonePrefab.transform.localScale = Vector3.zero;
        UIMilestonePrefab.gameObject.SetActive(false);
        EventTriggerListener.Get(BtnClose.gameObject).onClick = BtnClick_BtnClose;
    }

    void BtnClick_BtnClose(GameObject ga)
    {
        UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Factory;
    }

    /// <summary>
    /// Becomes true once the first row finishes its entrance rotation; cleared at each ShowPanel.
    /// </summary>
    bool MoveEnd;
    public bool IsMoveEnd()
    {
        return MoveEnd;
    }

    float content_Y;
    public int base_y;
    bool Hiding;

    void ShowPanel()
    {
        MoveEnd = false;
        Content.offsetMax = new Vector2(Content.offsetMax.x, 0);
        Content.offsetMin = new Vector2(Content.offsetMin.x, content_Y);
        Hiding = false;
        ImgBlackBG.DOKill();
        ImgBG.transform.DOKill();
        ImgBlackBG.color = new Color(0, 0, 0, 0);
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0.7f), 0.5f);
        // The resting y is captured on the first show only, with ScreenDisA removed, 0 meaning not
        // yet captured; the panel then rises from 1500 below it.
        if (base_y == 0)
            base_y = (int)(ImgBG.transform.localPosition.y - UIManager._inst.ScreenDisA);
        ImgBG.transform.localPosition = new Vector3(0, base_y - 1500, 0);
        ImgBG.transform.DOLocalMoveY(base_y, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.15f);

        int i = 0;
        foreach (var keyValuePair in Dic_MilestonePrefab)
        {
            i++;
            var prefab = keyValuePair.Value;
            prefab.transform.localEulerAngles = new Vector3(0, -90, 0);
            prefab.transform.localScale = Vector3.zero;
            prefab.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.1f + i * 0.1f);
            // The first row ends at 0.2 + 0.5 = 0.7 s, so MoveEnd turns true then; with no rows it
            // stays false.
            prefab.transform.DORotate(Vector3.zero, 0.5f).SetDelay(0.1f + i * 0.1f).OnComplete(() =>
            {
                MoveEnd = true;
            });
        }

        RefreshMilestoneList();
        SoundManager._inst.CreateSound(SoundType.界面展开);
    }

    void HidePanel()
    {
        // Repeat calls while a hide runs are ignored; the fade's completion, 0.6 s in, deactivates
        // the panel and clears Hiding.
        if (Hiding)
            return;
        Hiding = true;
        ImgBlackBG.DOKill();
        ImgBG.transform.DOKill();
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0), 0.25f).SetDelay(0.35f).OnComplete(() => { Hiding = false; gameObject.SetActive(false); });
        ImgBG.transform.DOLocalMoveY(base_y - 1500, 0.5f).SetEase(Ease.Linear);
    }

    void Update()
    {
    }

    /// <summary>
    /// Rows are spaced 200 apart from y -101; from the sixth row on each adds 210 to the content
    /// height, so 7 stores lower offsetMin.y by 420 before the final ScreenDisA.
    /// </summary>
    void CreateMilestoneList()
    {
        int index = 0;
        foreach (var keyValuePair in DataManager._inst.GetDic_StoreData())
        {
            var sd = keyValuePair.Value;
            UIMilestonePrefab prefab = Instantiate(UIMilestonePrefab);
            prefab.gameObject.SetActive(true);
            prefab.name = sd.GetID().ToString();
            prefab.transform.SetParent(UIMilestonePrefabGrid);
            prefab.transform.localScale = Vector3.one;
            prefab.transform.localPosition = new Vector3(0, -101 - 200 * index, 0);
            prefab.transform.localEulerAngles = Vector3.zero;
            index++;
            if (index > 5)
            {
                Content.offsetMin = new Vector2(Content.offsetMin.x, Content.offsetMin.y - 210);
                content_Y = Content.offsetMin.y;
            }

            Dic_MilestonePrefab.Add(sd.GetID(), prefab);


            Button btn = prefab.Btn_View;
            // The button's name carries the store ID, which BtnClick_View parses back.
            btn.name = sd.GetID().ToString();
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => BtnClick_View(btn.transform.gameObject));
            prefab.ImgMilestoneIconBG2.transform.DOKill();
            prefab.ImgMilestoneIconBG3.transform.DOKill();
            prefab.ImgMilestoneIconBG3.DOKill();
            prefab.ImgMilestoneIconBG3.DOKill();

            prefab.ImgMilestoneIconBG2.transform.localEulerAngles = Vector3.zero;
            prefab.ImgMilestoneIconBG3.transform.localEulerAngles = Vector3.zero;

            // BG2 spins a full turn every 5 s and BG3 the other way every 3.5 s, both forever,
            // while their colors pulse toward quarter-transparent white.
            prefab.ImgMilestoneIconBG2.transform.DORotate(new Vector3(0, -90, prefab.ImgMilestoneIconBG2.transform.localEulerAngles.z + 360), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            prefab.ImgMilestoneIconBG3.transform.DORotate(new Vector3(0, -90, prefab.ImgMilestoneIconBG3.transform.localEulerAngles.z - 360), 3.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

            prefab.ImgMilestoneIconBG2.color = Color.white;
            prefab.ImgMilestoneIconBG2.DOColor(new Color(1, 1, 1, 0.25f), 1.25f).SetLoops(-1, LoopType.Yoyo);
            prefab.ImgMilestoneIconBG3.color = Color.yellow;
            prefab.ImgMilestoneIconBG3.DOColor(new Color(1, 1, 1, 0.25f), 0.75f).SetLoops(-1, LoopType.Yoyo);

            prefab.ImgMilestoneIcon.sprite = Resources.Load<Sprite>(string.Format("Sprite/fac/{0}_1", sd.GetID()));
            prefab.ImgMilestoneIcon.SetNativeSize();
            prefab.TXT_MilestoneName.text = sd.GetName();
            prefab.TXT_MilestoneDes1.text = string.Empty;
            prefab.TXT_MilestoneDes2.text = string.Empty;

            DIC_UIMilestonePrefab.Add(sd.GetID(), prefab);
        }

        Content.offsetMin = new Vector2(Content.offsetMin.x, Content.offsetMin.y - UIManager._inst.ScreenDisA);
        content_Y = Content.offsetMin.y;
    }

    /// <summary>
    /// Same rows keyed by store ID; the indexer throws KeyNotFoundException for an ID with no row.
    /// </summary>
    Dictionary<int, UIMilestonePrefab> DIC_UIMilestonePrefab = new Dictionary<int, UIMilestonePrefab>();
    public UIMilestonePrefab GetUIMilestonePrefab(int storeId)
    {
        return DIC_UIMilestonePrefab[storeId];
    }

    void BtnClick_View(GameObject ga)
    {
        SoundManager._inst.CreateSound(SoundType.按钮点击A);
        UIMainMenu._inst.MilestoneListStoreID = int.Parse(ga.name);
        UIMainMenu._inst._MenuType = UIMainMenu.MenuType.MilestoneList;
    }

    /// <summary>
    /// Each row's name is its store ID; the texts show the current level, the next level's required
    /// level and its reward, such as EXPEND:3→5.
    /// </summary>
    void RefreshMilestoneList()
    {
        foreach (var keyValuePair in Dic_MilestonePrefab)
        {
            StoreData sd = DataManager._inst.Get_StoreData(int.Parse(keyValuePair.Value.name));
            CSVScriptList.store_level store_Level = sd.GetNextStoreBuff();
            keyValuePair.Value.TXT_MilestoneDes1.text = string.Format("EXPEND:{0}→{1}", sd.GetLevel(), store_Level.store_levelup);
            keyValuePair.Value.TXT_MilestoneDes2.text = string.Format("REWARD:{0}", store_Level.attribute_dec);
        }
    }
}
