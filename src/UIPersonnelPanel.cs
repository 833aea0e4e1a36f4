/*
 * Builds one row per store from DataManager's store data. Each row shows the store's personnel
 * level, description and upgrade cost, and is colored by whether the player can afford the
 * upgrade. Dic_PersonnelPanel's iteration order is the on-screen order. DicOrder sorts it by cost,
 * moves rows showing lv1 to the front and slides each row to its slot height in Dic_BtnListY.
 * UIMainMenu events show or hide the panel with tweens. A row's GameObject name caches the level
 * it last rendered, and its button's name holds the store ID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using CSVScriptList;
using System.Linq;

public class UIPersonnelPanel : MonoBehaviour
{
    #region 參考物件
    public static UIPersonnelPanel _inst;
    public Image ImgBlackBG;
    public Image ImgBG;
    public UIText Txt_Personnel;
    public RectTransform Content;
    public RectTransform UIPersonnelPrefabGrid;
    public UIPersonnelPrefab UIPersonnelPrefab;
    public Image BtnClose;
    #endregion
    #region 變數
    /// <summary>
    /// ShowPanel clears this, and the OnComplete of every row's rotate tween sets it, so the first
    /// row to finish flips it.
    /// </summary>
    private bool MoveEnd;
    /// <summary>
    /// Display order of rows; DicOrder replaces this instance with a reordered one.
    /// </summary>
    private Dictionary<int, UIPersonnelPrefab> Dic_PersonnelPanel = new Dictionary<int, UIPersonnelPrefab>();
    /// <summary>
    /// One-based slot to local Y: 94.7 − 198.45·a, so slot 1 sits at −103.75 and slot 2 at −302.2.
    /// </summary>
    private Dictionary<int, float> Dic_BtnListY = new Dictionary<int, float>();
    /// <summary>
    /// Resting Y of ImgBG, captured on the first ShowPanel; 0 means not captured yet.
    /// </summary>
    public int base_y;
    /// <summary>
    /// Lets HidePanel ignore repeat calls while its fade-out runs.
    /// </summary>
    private bool Hiding;
    /// <summary>
    /// The same rows keyed by store ID, never reordered, for GetUIPersonnelPrefab lookups.
    /// </summary>
    private Dictionary<int, UIPersonnelPrefab> Dic_UIPersonnelPrefab = new Dictionary<int, UIPersonnelPrefab>();
    #endregion
    private void Awake()
    {
        _inst = this;

        // DataManager._inst, UIMainMenu._inst and UIManager._inst must already be set when this
        // Awake runs.
        CreatePersonnelList();

        // Opening any other menu panel hides this one; only the Personnel event shows it.
        UIMainMenu._inst.openPanel_Milestone += HidePanel;
        UIMainMenu._inst.openPanel_Personnel += ShowPanel;
        UIMainMenu._inst.openPanel_Factory += HidePanel;
        UIMainMenu._inst.openPanel_Item += HidePanel;
        UIMainMenu._inst.openPanel_Video += HidePanel;

        // Row text and affordability colors follow every money change.
        DataManager._inst.moneyChange += RefreshPersonnelList;

        RectTransform rt1 = Content.transform.parent.parent.GetComponent<RectTransform>();
        // Raises the bottom edge of Content's grandparent by ScreenDisA.
        rt1.offsetMin = new Vector2(rt1.offsetMin.x, rt1.offsetMin.y + UIManager._inst.ScreenDisA);
    }
    private void Start()
    {
        UIPersonnelPrefabGrid.transform.localScale = Vector3.one;
        UIPersonnelPrefab.transform.localScale = Vector3.zero;
        // The template stays hidden; only the clones made in CreatePersonnelList are shown.
        UIPersonnelPrefab.gameObject.SetActive(false);

        EventTriggerListener.Get(BtnClose.gameObject).onClick = BtnClick_BtnClose;

        RefreshPersonnelList();
    }
    private void BtnClick_BtnClose(GameObject ga)
    {
        UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Factory;
    }
    /// <summary>
    /// 面板有無展示完畢
    /// </summary>
    /// <returns></returns>
    public bool IsMoveEnd()
    {
        return MoveEnd;
    }
    /// <summary>
    /// 面板展出
    /// </summary>
    private void ShowPanel()
    {
        RefreshPersonnelList();

        MoveEnd = false;
        // Resets scrolling: the top offset goes to 0 and the bottom to the content_Y height
        // computed at creation.
        Content.offsetMax = new Vector2(Content.offsetMax.x, 0);
        Content.offsetMin = new Vector2(Content.offsetMin.x, content_Y);

        Hiding = false;
        ImgBlackBG.DOKill(false);
        ImgBG.transform.DOKill(false);

        ImgBlackBG.color = new Color(0, 0, 0, 0);
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0.7f), 0.5f);
        if (base_y == 0)
        {
            // Captured once with ScreenDisA removed, so later shows reuse it instead of
            // subtracting again.
            base_y = (int)(ImgBG.transform.localPosition.y-UIManager._inst.ScreenDisA);
        }
        // Starts 1500 units below rest and slides up over 0.25 s after a 0.15 s delay.
        ImgBG.transform.localPosition = new Vector3(0, base_y - 1500, 0);
        ImgBG.transform.DOLocalMoveY(base_y, 0.25f, false).SetEase(Ease.OutQuad).SetDelay(0.15f);

        int i = 0;
        foreach(var value in Dic_PersonnelPanel)
        {
            i++;
            value.Value.transform.localEulerAngles = new Vector3(0, -90,0);
            value.Value.transform.localScale = Vector3.zero;
            // Staggered start at 0.1 + 0.1·i s, so the third row begins at 0.4 s, turning from
            // −90° yaw while scaling up from zero.
            value.Value.transform.DORotate(Vector3.zero, 0.5f, RotateMode.Fast).SetDelay(0.1f+i*0.1f)
                .OnComplete(()=> 
                { 
                    MoveEnd = true;
                });
            value.Value.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.1f + i * 0.1f);
        }

        SoundManager._inst.CreateSound(SoundType.界面展开);
    }
    /// <summary>
    /// 面板收起
    /// </summary>
    private void HidePanel()
    {
        // Repeated hide events during the fade are ignored; ShowPanel clears the flag.
        if (Hiding) return;
        Hiding = true;

        ImgBlackBG.DOKill(false);
        ImgBG.transform.DOKill(false);
        // The panel deactivates after a 0.35 s delay plus a 0.25 s fade, 0.6 s in all, while the
        // background slides down over 0.5 s.
        ImgBlackBG.DOColor(new Color(0, 0, 0, 0), 0.25f).SetDelay(0.35f).OnComplete(() => {
            Hiding = false;
            gameObject.SetActive(false);
        });
        ImgBG.transform.DOLocalMoveY(base_y - 1500, 0.5f, false).SetEase(Ease.Linear);
    }
    /// <summary>
    /// 建立Personnel訂單
    /// </summary>
    private void CreatePersonnelList()
    {
        Dictionary<int, StoreData> dic_sd = DataManager._inst.GetDic_StoreData();
        int a = 0;
        foreach (KeyValuePair<int, StoreData> value in dic_sd)
        {
            UIPersonnelPrefab up = Instantiate(UIPersonnelPrefab);
            up.gameObject.SetActive(true);
            // "null" never equals a level number, so the first RefreshPersonnelList fills every
            // row.
            up.name = "null";
            up.transform.SetParent(UIPersonnelPrefabGrid);
            up.transform.localScale = Vector3.one;

            a++;
            Dic_BtnListY.Add(a, 94.7f - 198.45f * a);
            // Five rows fit; each extra row lowers Content's bottom by 210, so seven stores add
            // 420.
            if (a > 5)
            {
                Content.offsetMin = new Vector2(Content.offsetMin.x, Content.offsetMin.y - 210);
                content_Y = Content.offsetMin.y;
            }

            Dic_PersonnelPanel.Add(value.Value.GetID(), up);

            Button btn = up.Btn_PersonnelCost;
            // The click handler receives only the GameObject, so the store ID travels in the
            // button's name.
            btn.name = value.Value.GetID().ToString();
            btn.onClick.RemoveAllListeners();
            // btn is declared inside the loop, so each closure captures its own button.
            btn.onClick.AddListener(() => { BtnClick_PersonnelUpgrade(btn.transform.gameObject); });

            up.ImgPersonnel.sprite = Resources.Load<Sprite>(string.Format("Sprite/role/{0}", value.Value.GetID()));

            Dic_UIPersonnelPrefab.Add(value.Value.GetID(), up);
        }
        // Fills the texts and sorts before the rows are positioned below.
        RefreshPersonnelList();

        a = 0;
        foreach (KeyValuePair<int, UIPersonnelPrefab> value in Dic_PersonnelPanel)
        {
            a++;
            // DOKill stops the slides DicOrder just started, and the rows then snap straight to
            // their slots.
            value.Value.transform.DOKill(false);
            value.Value.transform.localPosition = new Vector3(value.Value.transform.localPosition.x, Dic_BtnListY[a]);
        }
        // Extends Content by ScreenDisA to match the viewport raised in Awake; content_Y keeps the
        // result for ShowPanel.
        Content.offsetMin = new Vector2(Content.offsetMin.x, Content.offsetMin.y- UIManager._inst.ScreenDisA);
        content_Y = Content.offsetMin.y;
    }
    /// <summary>
    /// 取得UIPersonnelPrefab
    /// </summary>
    /// <param name="storeId"></param>
    /// <returns></returns>
    public UIPersonnelPrefab GetUIPersonnelPrefab(int storeId)
    {
        // The Dictionary indexer throws KeyNotFoundException for an unknown store ID.
        return Dic_UIPersonnelPrefab[storeId];
    }
    /// <summary>
    /// 購入總管層數
    /// </summary>
    /// <param name="ga"></param>
    private void BtnClick_PersonnelUpgrade(GameObject ga)
    {
        // The store ID comes from the button name set in CreatePersonnelList.
        int store = int.Parse(ga.name);
        employee pd = PersonnelData.GetData(store, DataManager._inst.Get_StoreData(store).GetNowPersonnelLevel());
        double cost = double.Parse(pd.cost_number);
        // Uses the cost of the current level's entry; an unaffordable click does nothing.
        if (cost <= DataManager._inst.PlayerMoney)
        {
            SoundManager._inst.CreateSound(SoundType.按钮点击A);
            PersonnelData.PersonnelUpgrade(store, cost);
            // Refreshes so the row shows the next level and the list re-sorts.
            RefreshPersonnelList();
        }
    }
    /// <summary>
    /// 刷新總管訂單
    /// </summary>
    private void RefreshPersonnelList()
    {
        bool over_lv = false;
        foreach (KeyValuePair<int, UIPersonnelPrefab> value in Dic_PersonnelPanel)
        {
            int NowLV = DataManager._inst.Get_StoreData(value.Key).GetNowPersonnelLevel();
            
            // Only rows whose level changed are rewritten, and only then is the list re-sorted.
            if (value.Value.name != NowLV.ToString())
            {
                over_lv = true;

                UIPersonnelPrefab up = value.Value;

                employee pd = PersonnelData.GetData(value.Key, NowLV);
                up.name = NowLV.ToString();
                // The shown level is one-based, so NowLV 0 displays "lv1".
                up.TXT_PersonnelName.text = pd.employee_name + string.Format(" lv{0}", NowLV + 1);
                // DicOrder reads this name to keep rows showing lv1 at the front.
                up.TXT_PersonnelName.name = (NowLV + 1).ToString();
                // The "{0}" placeholder is replaced by the store's name.
                up.TXT_PersonnelDes.text = pd.employee_dec.
                    Replace("{0}", DataManager._inst.Get_StoreData(value.Key).GetName());
                up.TXT_PersonnelCost.NumberText = double.Parse(pd.cost_number).ToString();
            }
        }
        if (over_lv)
        {
            DicOrder();
        }

        // Runs on every refresh because money can change even when no level did.
        RefreshPersonnelButton();
    }
    /// <summary>
    /// 刷新總管訂單按鈕
    /// </summary>
    private void RefreshPersonnelButton()
    {
        foreach (KeyValuePair<int, UIPersonnelPrefab> value in Dic_PersonnelPanel)
        {
            UIPersonnelPrefab up = value.Value;
            int key = int.Parse(up.Btn_PersonnelCost.name);
            employee pd = PersonnelData.GetData(key, DataManager._inst.Get_StoreData(key).GetNowPersonnelLevel());

            double cost = double.Parse(pd.cost_number);
            ColorBlock cb = up.Btn_PersonnelCost.colors;
            float colorCost01 = 0.5f;
            Color color_normal = new Color(colorCost01, colorCost01, colorCost01, 1);
            // Same cost <= PlayerMoney test as the upgrade click, so the color matches whether a
            // click will upgrade.
            if (cost <= DataManager._inst.PlayerMoney)
            {
                UIManager._inst.SetColor_Normal(up.Btn_PersonnelCost.transform);
            }
            else
            {
                UIManager._inst.SetColor_Gray(up.Btn_PersonnelCost.transform);
            }
            up.Btn_PersonnelCost.colors = cb;
        }
    }
    /// <summary>
    /// 按價格排序Personnel Dictionary
    /// </summary>
    private void DicOrder()
    {

        //排序
        Dic_PersonnelPanel = Dic_PersonnelPanel.
            OrderBy(o => double.Parse(o.Value.TXT_PersonnelCost.TrueNumber()))//小到大
            .ToDictionary(p => p.Key, o => o.Value);
        //刷新Dictionary內容物件
        Dictionary<int, UIPersonnelPrefab> dic_new = new Dictionary<int, UIPersonnelPrefab>();
        // A stable two-pass split: rows showing lv1 come first, then the rest, each group keeping
        // the ascending-cost order. For example, A(lv1, 100), B(lv3, 50), C(lv1, 20) becomes C, A,
        // B.
        foreach (KeyValuePair<int, UIPersonnelPrefab> value in Dic_PersonnelPanel)
        {
            if (value.Value.TXT_PersonnelName.name == "1")
            {
                dic_new.Add(value.Key, value.Value);
            }
        }
        foreach (KeyValuePair<int, UIPersonnelPrefab> value in Dic_PersonnelPanel)
        {
            if (value.Value.TXT_PersonnelName.name != "1")
            {
                dic_new.Add(value.Key, value.Value);
            }
        }
        Dic_PersonnelPanel = dic_new;

        //刷新排序內容
        btnlist = string.Empty;
        // Joins the store IDs in display order into a signature, so IDs 3, 1, 2 give "312".
        foreach (KeyValuePair<int, UIPersonnelPrefab> value in Dic_PersonnelPanel)
        {
            btnlist += value.Key;//將按鈕製作成動新大小的字串
        }
        // Rows restack only when the order changed; basic_btnlist starts null, so the first call
        // always animates.
        if (btnlist != basic_btnlist)//與初始的字串做比對
        {
            basic_btnlist = btnlist;//若不同則刷新，使初始字串等於字串長度變動後的比對值
            int a = 0;
            foreach (KeyValuePair<int, UIPersonnelPrefab> value in Dic_PersonnelPanel)
            {
                a++;
                // Moving each row last in turn makes sibling order match slot order.
                value.Value.transform.SetAsLastSibling();//層級排序

                value.Value.transform.DOKill(false);
                value.Value.transform.localEulerAngles = Vector3.zero;
                value.Value.transform.localScale = Vector3.one;
                // Slides the row to its slot height over 0.45 s.
                value.Value.transform.DOLocalMoveY(Dic_BtnListY[a], 0.45f, false);
            }
        }
    }
    #region 滑動欄位修改
    /// <summary>
    /// Content's sized bottom offset, which ShowPanel restores.
    /// </summary>
    float content_Y;
    private string btnlist, //變動時比較的字串
        basic_btnlist;
    #endregion
    private void Update()
    {
    }
}
