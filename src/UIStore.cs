/*
 * Drives one store panel from a StoreData instance. Init binds the data, loads sprites and a Spine
 * prefab by the store's ID, wires the buttons, and subscribes Refresh and UpGrade to
 * storeData.change and StopProduce to storeData.stopProduce. Refresh switches between the unlock
 * view (level 0) and the stats view. It shows or hides sections by setting their scale to zero or
 * one, and never deactivates them. Update runs every frame and reads storeData without a null
 * check, so Init must have run first. Each frame it sets the production bar and the click-to-start
 * button and, through ItemMove, scrolls the conveyor and moves the product sprite.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIStore : MonoBehaviour
{
    public StoreData storeData;

    /// <summary>
    /// Per-panel copy of the belt material made by SetImgConveyerbeltMaterial. ItemMove scrolls its
    /// texture offset and does nothing while it is still null.
    /// </summary>
    Material ImgConveyerbeltMaterial;
    /// <summary>
    /// Cooldown for the upgrade effect: UpGrade sets it to 0.2 and Update counts it down, so
    /// effects are at least 0.2 seconds apart.
    /// </summary>
    float UpGrade_effect_time;
    /// <summary>
    /// Holds only the most recently spawned upgrade effect and is overwritten on each spawn.
    /// </summary>
    GameObject PS_Upgrade_Grid;

    /// <summary>
    /// Grey level used for disabled button tints. It is 0 (black) until Init sets it to 0.3.
    /// </summary>
    float lock_color;

    public Image Img_Bg;

    //Data
    public Image Img_DataBg;
    public Image Img_Data;
    public UIText Txt_StoreName;
    public UIText Txt_LevelNow;
    public UIText Txt_Produce;
    public UIText Txt_ProduceTime;
    public Image Img_LevelBg;
    public Image Img_LevelNow;
    public Image Img_ProduceTimeBg;
    public Image Img_ProduceTime;
    public Image Img_ProduceTime0;
    public Image Img_ProduceTimeLess;
    public Button Btn_Upgrade;
    public UIText Txt_Upgrade;
    public UIText Txt_DoubleGradeNuber;

    //Unlock
    public Image Img_Unlock;
    public Button Btn_Unlock;
    public UIText Txt_Unlock;
    public UIText Txt_UnlockDes;
    public Image ImgLock;
    public Image ImgUnlockCost;

    public Button Btn_UnlockByRV;
    public UIText Txt_UnlockByRV;
    public UIText Txt_UnlockDesByRV;
    public Image ImgLockByRV;
    public Image ImgUnlockCostByRV;

    //Personnel
    public Button BtnPeople;
    public Image ImgPeople;
    public Image ImgPeopleIcon;
    public Image ImgPeopleIconMask;

    //Shop
    public Button Btn_ClickStart;
    public UIText Txt_ClickStart;
    public Image Img_ClickFinger;
    public Image Img_StoreShow;
    public Image ImgConveyerbelt;
    public Image ImgMechina;
    public Image ImgRawMaterial;
    public Image ImgProduceItem;
    public Image ImgStar0;
    public Image ImgStar1;

    //UpGrade
    Dictionary<int, Image> Dic_UpgradeList = new Dictionary<int, Image>();

    //Commoditys
    Image commodity;
    List<Image> ListCommodity = new List<Image>();

    private void Awake()
    {

    }

    /// <summary>
    /// Binds the panel to a store. Refresh runs before the events are subscribed, so the first
    /// layout comes from this direct call.
    /// </summary>
    public void Init(StoreData _storeData)
    {
        lock_color = 0.3f;

        storeData = _storeData;

        Refresh();

        // Clearing listeners first means calling Init again leaves exactly one handler on each
        // button.
        Btn_Unlock.onClick.RemoveAllListeners();
        Btn_Unlock.onClick.AddListener(BtnClick_Unlock);

        Btn_UnlockByRV.onClick.RemoveAllListeners();
        Btn_UnlockByRV.onClick.AddListener(BtnClick_UnlockByRV);

        Btn_Upgrade.onClick.RemoveAllListeners();
        Btn_Upgrade.onClick.AddListener(BtnClick_UpGrade);

        Btn_ClickStart.onClick.RemoveAllListeners();
        Btn_ClickStart.onClick.AddListener(BtnClick_ClickStart);

        BtnPeople.onClick.RemoveAllListeners();
        BtnPeople.onClick.AddListener(ClickPersonnel);

        //原材料
        ImgRawMaterial.sprite = Resources.Load<Sprite>(string.Format("Sprite/fac/{0}_1", storeData.GetID()));
        ImgRawMaterial.SetNativeSize();
        ImgRawMaterial.gameObject.SetActive(false);

        var go = GameObject.Instantiate(Resources.Load<GameObject>(string.Format("Spine/RawMaterial/{0}", storeData.GetID())));
        if (go != null)
        {
            // The raw-material animation is parented under the machine image, with a fixed local
            // offset and size.
            go.transform.SetParent(ImgMechina.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(-22.7f, -0.9f, 0);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(122, 149.81f); 
        }

        //产品
        ImgProduceItem.sprite = Resources.Load<Sprite>(string.Format("Sprite/fac/{0}_2", storeData.GetID()));
        ImgProduceItem.SetNativeSize();
        // Only y is forced to 55 here. ItemMove changes x alone, so the item stays at belt height.
        ImgProduceItem.transform.localPosition = new Vector3(ImgProduceItem.transform.localPosition.x, 55, ImgProduceItem.transform.localPosition.z);

        // Every change event runs Refresh first and then UpGrade, so any data change can spawn the
        // upgrade effect, subject to its cooldown.
        storeData.change += Refresh;
        storeData.change += UpGrade;

        storeData.stopProduce += StopProduce;

        CreateCommodity();

        // The reduced-time badge stays hidden until Update sees extreme-speed production.
        Img_ProduceTimeLess.transform.localScale = Vector3.zero;

        SetImgConveyerbeltMaterial(ImgConveyerbelt);
        UIManager._inst.ImageMove(Img_ProduceTimeLess, new Vector2(-2, 0));
        UIManager._inst.ImageMove(ImgStar1, new Vector2(-2, -4));
        // Alpha 0 makes the second star fully transparent.
        ImgStar1.color = new Color(1, 1, 1, 0);

        // DOTween pulses the text and finger between scale 1 and 1.05 every 0.5 seconds, looping
        // forever in yoyo fashion.
        Txt_ClickStart.transform.DOScale(Vector3.one * 1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        Img_ClickFinger.transform.DOScale(Vector3.one * 1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        ImgPeopleIcon.sprite = Resources.Load<Sprite>(string.Format("Sprite/role/{0}", storeData.GetID()));
        // Only the store with ID 1 gets its own x offset for the worker icon.
        if (storeData.GetID() == 1)
        {
            ImgPeopleIcon.transform.localPosition = new Vector3(-5, ImgPeopleIcon.transform.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Builds a new Material from the image's shader and copies its properties, so that scrolling
    /// the offset affects only this belt. The source offset is zeroed first, so the copy starts at
    /// offset zero.
    /// </summary>
    void SetImgConveyerbeltMaterial(Image _image)
    {
        var sharedMmat = _image.material;
        sharedMmat.mainTextureOffset = Vector2.zero;
        var newMat = new Material(sharedMmat.shader)
        {
            color = sharedMmat.color,
            doubleSidedGI = sharedMmat.doubleSidedGI,
            enableInstancing = sharedMmat.enableInstancing,
            globalIlluminationFlags = sharedMmat.globalIlluminationFlags,
            hideFlags = sharedMmat.hideFlags,
            mainTexture = sharedMmat.mainTexture,
            mainTextureOffset = sharedMmat.mainTextureOffset,
            mainTextureScale = sharedMmat.mainTextureScale
        };
        _image.material = newMat;
        // Repeat wrapping lets the scrolled offset tile instead of clamping at the edge. This
        // setting lives on the texture itself, not on the new material.
        _image.mainTexture.wrapMode = TextureWrapMode.Repeat;
        ImgConveyerbeltMaterial = _image.material;
    }

    /// <summary>
    /// Spawns the unlock effect centred on this panel and stretched slightly on x (1.0175).
    /// </summary>
    void Effect_Unlock()
    {
        var Ga_Mask = GameObject.Instantiate(Resources.Load<GameObject>("Effect/Effect_StoreUnlock"));
        Ga_Mask.transform.SetParent(transform);
        Ga_Mask.transform.localScale = new Vector3(1.0175f, 1, 1);
        Ga_Mask.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// If change fires twice within 0.2 seconds, only the first call gets past this guard and
    /// spawns an effect under the upgrade button.
    /// </summary>
    void UpGrade()
    {
        if (UpGrade_effect_time > 0.0f)
            return;
        else
            UpGrade_effect_time = 0.2f;
        PS_Upgrade_Grid = GameObject.Instantiate(Resources.Load<GameObject>("Effect/PS_UpgradeMoney"));
        PS_Upgrade_Grid.transform.SetParent(Btn_Upgrade.transform);
        PS_Upgrade_Grid.transform.localScale = Vector3.one;
        PS_Upgrade_Grid.transform.localPosition = new Vector3(0, 0, 0);
    }

    void ClickPersonnel()
    {
        SoundManager._inst.CreateSound(SoundType.按钮点击A);
        UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Personnel;
    }

    /// <summary>
    /// Zeroes the scale of the data, unlock, shop and people sections first, then scales back up
    /// only what the current level calls for.
    /// </summary>
    public void Refresh()
    {
        Img_Data.transform.localScale = Vector3.zero;
        Img_Unlock.transform.localScale = Vector3.zero;
        Img_StoreShow.transform.localScale = Vector3.zero;
        ImgPeople.transform.localScale = Vector3.zero;
        ImgPeopleIcon.transform.localScale = Vector3.one;

        //未解锁显示解锁
        if (storeData.GetLevel() == 0)
        {
            Img_Unlock.transform.localScale = Vector3.one;
            Txt_Unlock.NumberText = string.Format("{0}", storeData.GetUnlockCost());
            ColorBlock colorBlock = Btn_Unlock.colors;
            // An affordable unlock gets white tints and a blue cost text. Otherwise the button is
            // tinted lock_color grey with a dark red cost text.
            if (storeData.CanUnlock())
            {
                colorBlock.normalColor = Color.white;
                colorBlock.highlightedColor = Color.white;
                colorBlock.pressedColor = Color.gray;
                colorBlock.pressedColor = Color.gray;
                Txt_Unlock.color = new Color(0.5f, 0.8f, 1.0f, 1.0f);
                Txt_UnlockDes.color = Color.white;
                ImgLock.color = Color.white;
                ImgUnlockCost.color = Color.white;
            }
            else
            {
                colorBlock.normalColor = new Color(lock_color, lock_color, lock_color, 1);
                colorBlock.highlightedColor = new Color(lock_color, lock_color, lock_color, 1);
                colorBlock.pressedColor = new Color(lock_color, lock_color, lock_color, 1);
                colorBlock.pressedColor = new Color(lock_color, lock_color, lock_color, 1);
                Txt_Unlock.color = new Color(0.5f, 0, 0, 1);
                Txt_UnlockDes.color = Color.gray;
                ImgLock.color = Color.gray;
                ImgUnlockCost.color = Color.gray;
            }
            Btn_Unlock.colors = colorBlock;

            //如果广告种类等于0广告不显示，显示的并且调整大小
            if (storeData.GetUnlockCostByRV_Max() == 0)
            {
                Btn_Unlock.transform.localPosition = new Vector3(0, Btn_Unlock.transform.localPosition.y, 0);
                Btn_UnlockByRV.transform.localScale = Vector3.zero;
            }
            else
            {
                // The ad button copies the coin button's scale so both match.
                Btn_UnlockByRV.transform.localScale = Btn_Unlock.transform.localScale;
                Btn_Unlock.transform.localPosition = new Vector3(-160, Btn_Unlock.transform.localPosition.y, 0);
                Btn_UnlockByRV.transform.localPosition = new Vector3(160, Btn_Unlock.transform.localPosition.y, 0);
                ColorBlock colorBlockRv = Btn_UnlockByRV.colors;
                // Checks the ads singleton for existence before asking whether a rewarded video is
                // ready. Without a ready ad the ad button is greyed.
                if (AdsManager.inst && AdsManager.inst.IsRewardedVideoAdReady())
                {
                    colorBlockRv.normalColor = Color.white;
                    colorBlockRv.highlightedColor = Color.white;
                    colorBlockRv.pressedColor = Color.gray;
                    colorBlockRv.pressedColor = Color.gray;
                    Txt_UnlockByRV.color = new Color(0.5f, 0.8f, 1.0f, 1.0f);
                    Txt_UnlockDesByRV.color = Color.white;
                    ImgLockByRV.color = Color.white;
                    ImgUnlockCostByRV.color = Color.white;
                }
                else
                {
                    colorBlockRv.normalColor = new Color(lock_color, lock_color, lock_color, 1);
                    colorBlockRv.highlightedColor = new Color(lock_color, lock_color, lock_color, 1);
                    colorBlockRv.pressedColor = new Color(lock_color, lock_color, lock_color, 1);
                    colorBlockRv.pressedColor = new Color(lock_color, lock_color, lock_color, 1);
                    Txt_UnlockByRV.color = new Color(0.5f, 0, 0, 1);
                    Txt_UnlockDesByRV.color = Color.gray;
                    ImgLockByRV.color = Color.gray;
                    ImgUnlockCostByRV.color = Color.gray;
                }

                Btn_UnlockByRV.colors = colorBlockRv;
                // Shows ad progress as now/max, for example 1/3.
                Txt_UnlockByRV.text = string.Format("{0}/{1}", storeData.GetUnlockCostByRV_Now(), storeData.GetUnlockCostByRV_Max());
            }

        }
        //解锁了显示数据
        else
        {
            // Fill is the progress inside the current buff band. Example: level 15 with bands at
            // 10 and 25 gives (15-10)/(25-10), about 0.33.
            float NowLevle = storeData.GetLevel() - storeData.GetNowBuffNeedLevel();
            float maxLevel = storeData.GetNextBuffNeedLevel() - storeData.GetNowBuffNeedLevel();
            Txt_StoreName.text = string.Format("{0}", storeData.GetName());
            Txt_LevelNow.text = string.Format("{0}", storeData.GetLevel());
            Img_LevelNow.fillAmount = NowLevle / maxLevel;
            Txt_Produce.text = UIManager._inst.NumberToNowType(storeData.GetProduce().ToString());
            // In extreme-speed mode the output shown is doubled and gets a "/s" suffix, replacing
            // the plain value set just above.
            if (storeData.GetProduceExtremeSpeed())
            {
                Txt_Produce.text = UIManager._inst.NumberToNowType((storeData.GetProduce() * 2).ToString()) + "/s";
            }
            Txt_ProduceTime.text = UIManager._inst.ParseTimeA(storeData.GetProduceTime_Less());
            Txt_Upgrade.NumberText = storeData.GetUpgradeCost().ToString();
            Img_Data.transform.localScale = Vector3.one;
            Img_StoreShow.transform.localScale = Vector3.one;
            ColorBlock colorBlock = Btn_Upgrade.colors;
            // The upgrade button's look comes from UIManager's SetColor_Normal or SetColor_Gray.
            // The ColorBlock is read and written back without any change.
            if (storeData.CanUpgrade())
            {
                UIManager._inst.SetColor_Normal(Btn_Upgrade.transform);
            }
            else
            {
                UIManager._inst.SetColor_Gray(Btn_Upgrade.transform);
            }
            Btn_Upgrade.colors = colorBlock;
            Txt_DoubleGradeNuber.text = "BUY ×" + storeData.GetUpgradeNumber();
            // The people section appears only once the personnel level is non-zero.
            if (storeData.GetNowPersonnelLevel() == 0)
            {
                ImgPeople.transform.localScale = Vector3.zero;
            }
            else
            {
                ImgPeople.transform.localScale = Vector3.one;
            }
        }
    }

    private void Update()
    {
        // Counts the upgrade cooldown down. It stops once the value drops below zero.
        if (UpGrade_effect_time >= 0.0f)
            UpGrade_effect_time -= Time.deltaTime;

        // Locked stores (level 0) get no production animation.
        if (storeData.GetLevel() > 0)
        {
            //生产中
            if (!storeData.GetProduceExtremeSpeed())
            {
                Img_ProduceTime.color = Color.white;
                Img_ProduceTime.fillAmount = (float)storeData.ProduceTimeLine();

                Txt_ProduceTime.text = UIManager._inst.ParseTimeA(storeData.GetProduceTime_Less());
                // Cycles with a maximum of 1 second or less always show a remaining time of 0.
                if (storeData.GetProduceTime_Max() <= 1)
                {
                    Txt_ProduceTime.text = UIManager._inst.ParseTimeA(0);
                }
                Img_ProduceTimeLess.transform.localScale = Vector3.zero;
            }
            //生产但下一次生产加速
            else
            {
                // In extreme-speed mode the bar is held full, the time shows 0 and the
                // reduced-time badge is visible.
                Img_ProduceTime.fillAmount = 1;
                Txt_ProduceTime.text = UIManager._inst.ParseTimeA(0);
                Img_ProduceTimeLess.transform.localScale = Vector3.one;
            }

            // With auto-start, the start button stays hidden and the belt always runs. In manual
            // mode, an idle store shows the button when the bar is at 0 or speed mode is on, and
            // otherwise keeps the belt moving.
            if (!storeData.AutoClickStart())
            {
                //门店没开起来
                if (!storeData.IsWorking())
                {
                    //生产完成
                    if (Img_ProduceTime.fillAmount == 0 || storeData.GetProduceExtremeSpeed())
                    {
                        Btn_ClickStart.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        Btn_ClickStart.transform.localScale = Vector3.zero;
                        ItemMove();
                    }
                }
                else
                {
                    Btn_ClickStart.transform.localScale = Vector3.zero;
                    ItemMove();
                }
            }
            else
            {
                Btn_ClickStart.transform.localScale = Vector3.zero;
                ItemMove();
            }
        }
    }

    /// <summary>
    /// Belt scroll and item speed both scale by 10 / min(ProduceTime_Max, 4). Example: a maximum of
    /// 2 gives a factor of 5, so the item moves about 102 px/s and covers the 711 px from -261 to
    /// 450 in about 7 seconds.
    /// </summary>
    void ItemMove()
    {
        if (ImgConveyerbeltMaterial != null)
        {
            ImgConveyerbeltMaterial.mainTextureOffset += new Vector2(-0.075f * Time.deltaTime * (10 / Mathf.Min(storeData.GetProduceTime_Max(), 4)), 0);
            ImgProduceItem.transform.localPosition += new Vector3(20.420704f * Time.deltaTime * (10 / Mathf.Min(storeData.GetProduceTime_Max(), 4)), 0, 0);

            // Past x = 450 the item wraps back to x = -261 on the same row.
            if (ImgProduceItem.transform.localPosition.x >= 450)
            {
                ImgProduceItem.transform.localPosition = new Vector3(-261, ImgProduceItem.transform.localPosition.y, 0);

                // This temporary GameObject only serves as a 0.225-second timer through its tween
                // and is destroyed when the tween completes.
                GameObject Ga_Wait = new GameObject("wait");
                Ga_Wait.transform.DOLocalMoveX(Ga_Wait.transform.localPosition.x + 10, 0.225f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Destroy(Ga_Wait);

                    if (storeData.GetProduceExtremeSpeed())
                    {
                        // Plays the first ParticleSystem found on the item or its children, and
                        // only in extreme-speed mode.
                        ImgProduceItem.transform.GetComponentInChildren<ParticleSystem>().Play();
                    }

                    // Killing the running tweens and resetting the scale lets each arrival start a
                    // fresh pulse: up to 1.015 over 0.1 seconds, then back over 0.2 seconds.
                    ImgMechina.transform.DOKill();
                    ImgMechina.transform.localScale = Vector3.one;
                    ImgMechina.transform.DOScale(Vector3.one * 1.015f, 0.1f).OnComplete(() =>
                    {
                        ImgMechina.transform.DOScale(Vector3.one, 0.2f);
                    });
                });
            }
        }

    }
    /// <summary>
    /// Does nothing unless CanUnlock is true. The effect is spawned at once, and the store is
    /// unlocked after the coroutine's delay.
    /// </summary>
    public void BtnClick_Unlock()
    {
        if (storeData.CanUnlock())
        {
            SoundManager._inst.CreateSound(SoundType.按钮点击A);
            Effect_Unlock();
            StartCoroutine(IE_BtnClick_Unlock());
        }
    }

    IEnumerator IE_BtnClick_Unlock()
    {
        // Realtime wait, so the 0.15-second delay ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(0.15f);
        storeData.UnlockStore(false);
    }

    /// <summary>
    /// Passes the store ID to DataManager for the video unlock flow. No CanUnlock check is made
    /// here.
    /// </summary>
    void BtnClick_UnlockByRV()
    {
        DataManager._inst.WatchVideoForUnlockStore(storeData.GetID());
        SoundManager._inst.CreateSound(SoundType.按钮点击A);
    }

    /// <summary>
    /// Does nothing unless CanUpgrade is true, so the grey button cannot upgrade.
    /// </summary>
    void BtnClick_UpGrade()
    {
        if (storeData.CanUpgrade())
        {
            SoundManager._inst.CreateSound(SoundType.按钮点击A);
            storeData.UpgradeStore();
        }
    }

    void BtnClick_ClickStart()
    {
        SoundManager._inst.CreateSound(SoundType.按钮点击A);
        // Hides the button at once instead of waiting for Update's next decision.
        Btn_ClickStart.transform.localScale = Vector3.zero;
        storeData.ClickToStart();
    }

    /// <summary>
    /// Shows the start button when the data raises stopProduce. In manual mode, Update may change
    /// this again on the next frame according to its own rules.
    /// </summary>
    void StopProduce()
    {
        Btn_ClickStart.transform.localScale = Vector3.one;
    }

    void CreateCommodity()
    {
        SendCommodity();
    }
    void SendCommodity()
    {

    }
}
