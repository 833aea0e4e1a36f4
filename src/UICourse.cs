/*
 * Runs a step-by-step tutorial overlay split into five independent tracks: a main one plus tracks
 * saved under keys 100, 200, 300 and 400. Each track has a table of steps built in CreatData and a
 * saved current step id. Every frame Update asks each track's current step, in a fixed priority
 * order, whether its showCondition holds. The first step that does is shown by ShowData, and the
 * shared Condition flag keeps every other track waiting until a GoNext method hides the overlay,
 * advances that track's id and saves it. The step tables must exist before the ids are loaded,
 * because the id setters look steps up in them.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICourse : MonoBehaviour
{
    /// <summary>
    /// Full-screen overlay whose material receives the _Radius and _Center values; its click
    /// handler is replaced with each shown step's BtnClickAll.
    /// </summary>
    public Image ImgBlack;
    public Image ImgTeacher, ImgMessageBG;
    public UIText TxtMessage;
    /// <summary>
    /// BtnTarget receives the step's BtnClickTarget and is sized and placed over the target only
    /// after the radius tween ends; ImgFighter is the finger pointer, used when IsFinger is set and
    /// IsArrow is not.
    /// </summary>
    public Image BtnTarget, ImgArrow, ImgFighter;

    /// <summary>
    /// Empty child object used as a tween carrier: DOTween animates its local x, and Update copies
    /// that value into the material's _Radius each frame.
    /// </summary>
    GameObject Nothing;

    /// <summary>
    /// Step tables keyed by step id starting at 1; the unsuffixed table is the main track, and the
    /// others hold the tracks saved under keys 100 to 400.
    /// </summary>
    Dictionary<int, CourseData> Dic_CourseData = new Dictionary<int, CourseData>();
    Dictionary<int, CourseData> Dic_CourseData_100 = new Dictionary<int, CourseData>();
    Dictionary<int, CourseData> Dic_CourseData_200 = new Dictionary<int, CourseData>();
    Dictionary<int, CourseData> Dic_CourseData_300 = new Dictionary<int, CourseData>();
    Dictionary<int, CourseData> Dic_CourseData_400 = new Dictionary<int, CourseData>();

    /// <summary>
    /// Backing fields for the NowId properties; writing them directly skips the step lookup the
    /// properties do. A positive id makes a track active; 0 or below turns it off in Update.
    /// </summary>
    public int nowId, nowId_100, nowId_200, nowId_300, nowId_400;
    /// <summary>
    /// True while a step is on screen; it is shared by all tracks, so at most one step shows at a
    /// time, and it is cleared by each GoNext method and by main step 3's target click.
    /// </summary>
    bool Condition;
    CourseData NowData, NowData_100, NowData_200, NowData_300, NowData_400;
    /// <summary>
    /// Last step passed to ShowData; Update compares each track's NowData with it to decide which
    /// track drives _Radius.
    /// </summary>
    CourseData Showdata;

    void Start()
    {
        // Alpha 0.05 leaves the click target almost invisible over the highlighted item.
        BtnTarget.color = new Color(0, 0, 0, 0.05f);
        ImgBlack.material.SetInt("_Radius", 0);

        Nothing = new GameObject("Nothing");
        Nothing.transform.SetParent(transform);
        StartCoroutine(IE_Start());
    }

    IEnumerator IE_Start()
    {
        // CreatData dereferences the UIStoreManager, UIMainMenu, UIManager and DataManager
        // instances immediately, so they must exist by the time this wait ends.
        yield return new WaitForSeconds(0.5f);
        CreatData();
        // Ids are loaded only after CreatData: each setter looks its id up in a table, and with
        // empty tables NowData would stay null and Update would skip every track.
        NowId = SaveManager._inst.GetCoureseId(0);
        NowId_100 = SaveManager._inst.GetCoureseId(100);
        NowId_200 = SaveManager._inst.GetCoureseId(200);
        NowId_300 = SaveManager._inst.GetCoureseId(300);
        NowId_400 = SaveManager._inst.GetCoureseId(400);
    }

    void Update()
    {
        // Moving to the last sibling every frame keeps the overlay drawn above, and hit first by
        // clicks over, any sibling UI added later.
        transform.SetAsLastSibling();
        #region

        // Track 300 is checked first, so it wins when several tracks are ready in the same frame.
        // Because !Condition short-circuits, no later track's showCondition is even called once a
        // step is showing, which matters since main step 3's condition can advance its track.
        if (NowId_300 > 0 && NowData_300 != null)
        {
            if (!Condition && NowData_300.showCondition())
            {
                Debug.Log("触发教程条件：" + NowId_300);
                Condition = true;
                ShowData(NowData_300);
            }

            // While the shown step uses the radius tween, the helper's x value (tweening from 1000
            // down to SphereSca) is copied each frame; the int cast drops the fraction, so 562.7
            // becomes 562.
            if (Showdata == NowData_300 && NowData_300.IsSphereSca)
            {
                ImgBlack.material.SetInt("_Radius", (int)Nothing.transform.localPosition.x);
            }
        }

        // Steps 2 and 3 of track 300 follow straight on from step 1. Returning here stops tracks
        // 400, main, 100 and 200 from showing a step in between, including while step 2 waits for
        // the personnel panel to stop moving.
        if (NowId_300 == 2 || NowId_300 == 3)
        {
            return;
        }

        if (NowId_400 > 0 && NowData_400 != null)
        {
            if (!Condition && NowData_400.showCondition())
            {
                Debug.Log("触发教程条件：" + NowId_400);
                Condition = true;
                ShowData(NowData_400);
            }

            if (Showdata == NowData_400 && NowData_400.IsSphereSca)
            {
                ImgBlack.material.SetInt("_Radius", (int)Nothing.transform.localPosition.x);
            }
        }

        // Same guard for track 400's chained step 2; its step 3 is the end and blocks nothing.
        if (NowId_400 == 2)
        {
            return;
        }

        // The main, 100 and 200 tracks come last, in that order, and run only when neither early
        // return above fired.
        if (NowId > 0 && NowData != null)
        {
            if (!Condition && NowData.showCondition())
            {
                Debug.Log("触发教程条件：" + NowId);
                Condition = true;
                ShowData(NowData);
            }

            if (Showdata == NowData && NowData.IsSphereSca)
            {
                ImgBlack.material.SetInt("_Radius", (int)Nothing.transform.localPosition.x);
            }
        }

        if (NowId_100 > 0 && NowData_100 != null)
        {
            if (!Condition && NowData_100.showCondition())
            {
                Debug.Log("触发教程条件：" + NowId_100);
                Condition = true;
                ShowData(NowData_100);
            }

            if (Showdata == NowData_100 && NowData_100.IsSphereSca)
            {
                ImgBlack.material.SetInt("_Radius", (int)Nothing.transform.localPosition.x);
            }
        }

        if (NowId_200 > 0 && NowData_200 != null)
        {
            if (!Condition && NowData_200.showCondition())
            {
                Debug.Log("触发教程条件：" + NowId_200);
                Condition = true;
                ShowData(NowData_200);
            }

            if (Showdata == NowData_200 && NowData_200.IsSphereSca)
            {
                ImgBlack.material.SetInt("_Radius", (int)Nothing.transform.localPosition.x);
            }
        }
        #endregion
    }

    /// <summary>
    /// The setter replaces NowData only when the table has the id. For -1 or an id past the table,
    /// the previous step object stays, so Update's id &gt; 0 test, not a null NowData, is what
    /// switches a track off. The other four NowId properties follow the same rule against their own
    /// tables.
    /// </summary>
    int NowId
    {
        get { return nowId; }
        set
        {
            nowId = value;
            if (Dic_CourseData.ContainsKey(nowId))
            {
                NowData = Dic_CourseData[nowId];
            }
        }
    }

    int NowId_100
    {
        get { return nowId_100; }
        set
        {
            nowId_100 = value;
            if (Dic_CourseData_100.ContainsKey(nowId_100))
            {
                NowData_100 = Dic_CourseData_100[nowId_100];
            }
        }
    }

    int NowId_200
    {
        get { return nowId_200; }
        set
        {
            nowId_200 = value;
            if (Dic_CourseData_200.ContainsKey(nowId_200))
            {
                NowData_200 = Dic_CourseData_200[nowId_200];
            }
        }
    }

    int NowId_300
    {
        get { return nowId_300; }
        set
        {
            nowId_300 = value;
            if (Dic_CourseData_300.ContainsKey(nowId_300))
            {
                NowData_300 = Dic_CourseData_300[nowId_300];
            }
        }
    }

    int NowId_400
    {
        get { return nowId_400; }
        set
        {
            nowId_400 = value;
            if (Dic_CourseData_400.ContainsKey(nowId_400))
            {
                NowData_400 = Dic_CourseData_400[nowId_400];
            }
        }
    }

    #region 教程功能
    /// <summary>
    /// The overlay is hidden and Condition is cleared before the increment, so the next step can
    /// trigger on a following Update. The new id is saved at once, so a restart resumes there; for
    /// example, clicking through step 1 saves 2.
    /// </summary>
    void GoNext()
    {
        HidePanel();
        Condition = false;

        NowId++;
        SaveManager._inst.SetCoureseId(NowId);
    }

    /// <summary>
    /// Ends the main track: -1 is not a table key, so NowData is left as it was, but -1 fails
    /// Update's &gt; 0 test. Unlike MainCourceEnd_100, it leaves the overlay and Condition
    /// untouched.
    /// </summary>
    void MainCourceEnd()
    {
        NowId = -1;
        SaveManager._inst.SetCoureseId(NowId);
    }

    void GoNext_100()
    {
        HidePanel();
        Condition = false;

        NowId_100++;
        SaveManager._inst.SetCoureseId(NowId_100, 100);
    }

    void MainCourceEnd_100()
    {
        NowId_100 = -1;
        SaveManager._inst.SetCoureseId(NowId_100, 100);
        HidePanel();
        Condition = false;
    }

    /// <summary>
    /// Works like GoNext for track 200, and also sends an analytics event through FirebaseManager;
    /// among the shown steps, only step 1's clicks call it.
    /// </summary>
    void GoNext_200()
    {
        HidePanel();
        Condition = false;

        NowId_200++;
        SaveManager._inst.SetCoureseId(NowId_200, 200);
        FirebaseManager._inst.SendEvent(FirebaseEventType.完成新手引导);
    }

    void MainCourceEnd_200()
    {
        NowId_200 = -1;
        SaveManager._inst.SetCoureseId(NowId_200, 200);
    }

    /// <summary>
    /// Steps 1 and 2 of track 300 call this before their menu switch or purchase, so the saved id
    /// has already moved on when that action runs.
    /// </summary>
    void GoNext_300()
    {
        HidePanel();
        Condition = false;

        NowId_300++;
        SaveManager._inst.SetCoureseId(NowId_300, 300);
    }

    void MainCourceEnd_300()
    {
        NowId_300 = -1;
        SaveManager._inst.SetCoureseId(NowId_300, 300);
    }

    void GoNext_400()
    {
        HidePanel();
        Condition = false;

        NowId_400++;
        SaveManager._inst.SetCoureseId(NowId_400, 400);
    }

    void MainCourceEnd_400()
    {
        NowId_400 = -1;
        SaveManager._inst.SetCoureseId(NowId_400, 400);
    }

    /// <summary>
    /// Kills the radius tween and zeroes _Radius before deactivating the overlay parts. The looping
    /// tweens on the bubble, arrow and finger are not killed here; ShowData calls DOKill on each of
    /// those before reusing it.
    /// </summary>
    void HidePanel()
    {
        Nothing.transform.DOKill();
        ImgBlack.material.SetInt("_Radius", 0);
        ImgBlack.gameObject.SetActive(false);
        ImgTeacher.gameObject.SetActive(false);
        ImgMessageBG.gameObject.SetActive(false);
        BtnTarget.gameObject.SetActive(false);
        ImgArrow.gameObject.SetActive(false);
        ImgFighter.gameObject.SetActive(false);
    }

    void ShowData(CourseData courseData)
    {
        // Unity's object truth test is false for missing or destroyed instances, so each panel is
        // closed only when it currently exists.
        if (UIOfflineProducePanel._inst)
        {
            UIOfflineProducePanel._inst.gameObject.SetActive(false);
        }
        if (UISettingPanel._inst)
        {
            UISettingPanel._inst.gameObject.SetActive(false);
        }
        if (UIFlyPanel._inst)
        {
            UIFlyPanel._inst.gameObject.SetActive(false);
        }

        Showdata = courseData;
        Debug.Log("ShowData::" + courseData.Des);
        // setLater resolves the target at show time, for items that only exist or only sit in
        // place once a panel is open; some of them also switch the main menu first. The result
        // overwrites any SphereTarget set in CreatData.
        if (courseData.setLater != null)
        {
            Debug.Log("setLater");
            courseData.SphereTarget = courseData.setLater();
        }

        // The text is cleared here and filled only when the bubble's scale-in finishes, so a
        // previous step's message is not left on screen during the animation.
        TxtMessage.text = string.Empty;
        ImgBlack.gameObject.SetActive(true);
        // Both handlers are replaced for every step; an empty handler makes that area do nothing,
        // so highlight steps ignore clicks outside the target.
        EventTriggerListener.Get(ImgBlack.gameObject).onClick = courseData.BtnClickAll;
        EventTriggerListener.Get(BtnTarget.gameObject).onClick = courseData.BtnClickTarget;
        if (courseData.IsTearcher)
        {
            ImgTeacher.gameObject.SetActive(true);
            // The teacher starts 500 units below TeacherPos. A zero-duration DOLocalMove puts it
            // at TeacherPos on the tween's first update, and its OnComplete starts the bubble
            // sequence.
            ImgTeacher.transform.localPosition = courseData.TeacherPos + new Vector3(0, -500, 0);
            ImgTeacher.transform.DOKill();
            ImgTeacher.transform.DOLocalMove(courseData.TeacherPos, 0).OnComplete(() =>
            {
                ImgMessageBG.gameObject.SetActive(true);
                ImgMessageBG.transform.DOKill();
                ImgMessageBG.transform.localPosition = courseData.MessageBGPos;
                ImgMessageBG.GetComponent<RectTransform>().sizeDelta = courseData.MessageBGSize;


                // The bubble scales from 0 to 1 over 0.25 s, then bobs 10 units up and back every
                // 0.5 s with no end. The DOKill above stops the previous step's bob before the
                // position is reset.
                ImgMessageBG.transform.localScale = Vector3.zero;
                ImgMessageBG.transform.DOScale(Vector3.one, 0.25f).OnComplete(() =>
                {
                    ImgMessageBG.transform.DOLocalMoveY(ImgMessageBG.transform.localPosition.y + 10, 0.5f).SetLoops(-1, LoopType.Yoyo);
                    TxtMessage.text = courseData.MessageText;
                });
            });
        }

        if (courseData.IsSphereSca)
        {
            // Maps the target into canvas-centred units: world to screen pixels through the canvas
            // camera, divide by screen size to 0..1, subtract 0.5 to centre the origin, then
            // multiply by the canvas RectTransform size. Example: with a 1080×1920 screen and
            // canvas, pixel (540, 1440) gives (0.5, 0.75), then (0, 0.25), then (0, 480).
            Vector3 vector3 = UIManager._inst.transform.GetComponent<Canvas>().worldCamera.WorldToScreenPoint(courseData.SphereTarget.transform.position);
            vector3 = new Vector3(vector3.x / Screen.width, vector3.y / Screen.height, 0);

            vector3 = new Vector3(vector3.x - 0.5f, vector3.y - 0.5f, 0);

            vector3 = new Vector3(vector3.x * UIManager._inst.GetComponent<RectTransform>().sizeDelta.x, vector3.y * UIManager._inst.GetComponent<RectTransform>().sizeDelta.y);
            ImgBlack.material.SetVector("_Center", vector3);

            // The target button stays hidden during the 0.7 s tween so it cannot be clicked early;
            // the helper's x starts at 1000 and moves to SphereSca.
            BtnTarget.gameObject.SetActive(false);
            Nothing.transform.DOKill();
            Nothing.transform.localPosition = new Vector3(1000, 0, 0);
            Nothing.transform.DOLocalMoveX(courseData.SphereSca, 0.7f).OnComplete(() =>
            {
                BtnTarget.gameObject.SetActive(true);
                BtnTarget.transform.localScale = Vector3.one;
                // The button is square with side 2 × SphereSca (250 for SphereSca 125) and is
                // placed at the target's world position.
                BtnTarget.GetComponent<RectTransform>().sizeDelta = Vector2.one * courseData.SphereSca * 2;
                BtnTarget.transform.position = courseData.SphereTarget.transform.position;
                // IsArrow is tested first, so a step with both flags shows only the arrow. The
                // arrow sits on the target, is shifted locally by ArrowPos, and pulses between 1.0
                // and 1.1 × ArrowSca every 0.25 s.
                if (courseData.IsArrow)
                {
                    ImgArrow.gameObject.SetActive(true);
                    ImgArrow.transform.DOKill();
                    ImgArrow.transform.localScale = courseData.ArrowSca;
                    ImgArrow.transform.localEulerAngles = courseData.ArrowRot;
                    ImgArrow.transform.position = courseData.SphereTarget.transform.position;
                    ImgArrow.transform.localPosition += courseData.ArrowPos;
                    ImgArrow.transform.DOScale(courseData.ArrowSca * 1.1f, 0.25f).SetLoops(-1, LoopType.Yoyo);
                }
                else if (courseData.IsFinger)
                {
                    ImgFighter.gameObject.SetActive(true);
                    ImgFighter.transform.DOKill();
                    ImgFighter.transform.localScale = courseData.ArrowSca;
                    ImgFighter.transform.localEulerAngles = courseData.ArrowRot;
                    ImgFighter.transform.position = courseData.SphereTarget.transform.position;
                    ImgFighter.transform.localPosition += courseData.ArrowPos;
                    ImgFighter.transform.DOScale(courseData.ArrowSca * 1.1f, 0.25f).SetLoops(-1, LoopType.Yoyo);
                }
            });
        }
    }
    #endregion

    void CreatData()
    {
        // Main-track ids come from this counter, so block order defines ids 1 to 5. Inserting a
        // block shifts later ids, and saved progress would then point at a different step. The
        // other tracks set their ids directly.
        int num = 0;
        CourseData courseData = new CourseData();
        num++;
        courseData.Id = num;
        courseData.Des = "首次进入游戏";
        courseData.IsSphereSca = false;
        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -344.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -110.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Welcome to the Business Empire! let me show you how the empire work.");
        courseData.IsArrow = false;
        courseData.IsFinger = false;
        // Step 1 shows unconditionally, and any click on the overlay advances the track.
        courseData.BtnClickAll = (ga) =>
        {
            GoNext();
        };
        courseData.BtnClickTarget = (ga) =>
        {
        };
        courseData.showCondition = () =>
        {
            return true;
        };
        Dic_CourseData.Add(courseData.Id, courseData);

        courseData = new CourseData();
        num++;
        courseData.Id = num;
        courseData.Des = "准备点击商店";
        courseData.IsSphereSca = false;
        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -344.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -110.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        // Store 1's name is read and coloured red once, while the data is built.
        courseData.MessageText = string.Format("First，click the {0}, let it work!", UIManager._inst.TextColor(DataManager._inst.Get_StoreData(1).GetName(), Color.red));
        courseData.IsArrow = false;
        courseData.IsFinger = false;
        courseData.BtnClickAll = (ga) =>
        {
            GoNext();
        };
        courseData.BtnClickTarget = (ga) =>
        {
        };
        courseData.showCondition = () =>
        {
            return true;
        };
        Dic_CourseData.Add(courseData.Id, courseData);

        courseData = new CourseData();
        num++;
        courseData.Id = num;
        courseData.Des = "点击商店运行";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 125;
        courseData.IsTearcher = false;
        courseData.IsArrow = false;
        courseData.IsFinger = false;
        // The target read here is replaced by setLater each time the step is shown.
        courseData.SphereTarget = UIStoreManager._inst.GetUIStore(1).Txt_ClickStart.transform;
        courseData.setLater = () =>
        {
            UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Factory;
            return UIStoreManager._inst.GetUIStore(1).Txt_ClickStart.transform;
        };
        courseData.BtnClickAll = (ga) =>
        {
        };
        // Starts store 1 and hides the overlay without advancing, so this step stays current and
        // its condition is checked again every frame.
        courseData.BtnClickTarget = (ga) =>
        {
            UIStoreManager._inst.GetUIStore(1).storeData.ClickToStart();
            HidePanel();
            Condition = false;
        };
        // The step is hidden while store 1 is working. Once the store stops, the step shows again
        // unless an upgrade is affordable; in that case the condition itself advances to step 4
        // and returns false. Trace: click start, store works, store stops without enough money,
        // step shows again; store stops with enough money, id becomes 4.
        courseData.showCondition = () =>
        {
            if (UIStoreManager._inst.GetUIStore(1).storeData.IsWorking())
            {
                return false;
            }
            if (UIStoreManager._inst.GetUIStore(1).storeData.CanUpgrade())
            {
                GoNext();
                return false;
            }
            return true;
        };
        courseData.IsLoop = true;
        Dic_CourseData.Add(courseData.Id, courseData);

        courseData = new CourseData();
        num++;
        courseData.Id = num;
        courseData.Des = "点击升级商店";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 130;
        courseData.IsTearcher = false;
        courseData.SphereTarget = UIStoreManager._inst.GetUIStore(1).Btn_Upgrade.transform;
        courseData.setLater = () =>
        {
            UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Factory;
            return UIStoreManager._inst.GetUIStore(1).Btn_Upgrade.transform;
        };
        courseData.BtnClickAll = (ga) =>
        {
        };
        // GoNext runs before UpgradeStore, so the overlay is hidden and id 5 is saved before the
        // upgrade happens.
        courseData.BtnClickTarget = (ga) =>
        {
            GoNext();
            UIStoreManager._inst.GetUIStore(1).storeData.UpgradeStore();
        };
        courseData.showCondition = () =>
        {
            return UIStoreManager._inst.GetUIStore(1).storeData.CanUpgrade();
        };
        courseData.IsLoop = false;

        // These later assignments override IsTearcher = false above, so step 4 shows the teacher
        // plus an arrow 100 units above the button, rotated 180°.
        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -144.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, 110.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Click here to upgrade your store,make more money！");
        courseData.IsArrow = true;
        courseData.ArrowPos = new Vector3(0, 100, 0);
        courseData.ArrowRot = new Vector3(0, 0, 180);
        courseData.ArrowSca = Vector3.one;
        courseData.IsFinger = false;
        Dic_CourseData.Add(courseData.Id, courseData);

        courseData = new CourseData();
        num++;
        courseData.Id = num;
        // This step is an end marker: its condition is always false, so the track stays at 5 with
        // nothing shown. Every track ends this way.
        courseData.showCondition = () =>
        {
            return false;
        };
        Dic_CourseData.Add(courseData.Id, courseData);

        #region 100

        courseData = new CourseData();
        courseData.Id = 1;
        courseData.Des = "解锁商店100";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 200;
        courseData.IsTearcher = false;
        courseData.SphereTarget = UIStoreManager._inst.GetUIStore(2).Btn_Unlock.transform;
        courseData.setLater = () =>
        {
            UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Factory;
            return UIStoreManager._inst.GetUIStore(2).Btn_Unlock.transform;
        };
        courseData.BtnClickAll = (ga) =>
        {
        };
        // The track advances before the unlock call, as in main step 4.
        courseData.BtnClickTarget = (ga) =>
        {
            GoNext_100();
            UIStoreManager._inst.GetUIStore(2).BtnClick_Unlock();
        };
        courseData.showCondition = () =>
        {
            return UIStoreManager._inst.GetUIStore(2).storeData.CanUnlock();
        };
        courseData.IsLoop = false;

        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -444.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -260.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("It's time to expand your business,click here to get another store!");
        courseData.IsArrow = true;
        // The arrow sits 150 units below the button with no rotation, where the other arrow steps
        // place it above and rotate it 180°.
        courseData.ArrowPos = new Vector3(0, -150, 0);
        courseData.ArrowRot = new Vector3(0, 0, 0);
        courseData.ArrowSca = Vector3.one;
        courseData.IsFinger = false;
        Dic_CourseData_100.Add(courseData.Id, courseData);

        courseData = new CourseData();
        courseData.Id = 2;
        courseData.showCondition = () =>
        {
            return false;
        };
        Dic_CourseData_100.Add(courseData.Id, courseData);
        #endregion

        #region 200
        courseData = new CourseData();
        courseData.Id = 1;
        courseData.Des = "查看视频200";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 130;
        courseData.IsTearcher = false;
        // With no setLater, the BtnA transform captured here is used as is.
        courseData.SphereTarget = UIMainMenu._inst.BtnA.transform;

        // A click anywhere and a click on the target both advance, so the step can be dismissed
        // either way.
        courseData.BtnClickAll = (ga) =>
        {
            GoNext_200();
        };
        courseData.BtnClickTarget = (ga) =>
        {
            GoNext_200();
        };
        courseData.showCondition = () =>
        {
            // Triggers once store 3's level is above 0.
            if (DataManager._inst.Get_StoreData(3).GetLevel() > 0)
            {
                return true;
            }
            return false;
        };
        courseData.IsLoop = false;

        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -144.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, 110.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Watch ads to get more cash!");
        courseData.IsArrow = true;
        courseData.ArrowPos = new Vector3(0, 180f, 0);
        courseData.ArrowRot = new Vector3(0, 0, 180);
        courseData.ArrowSca = Vector3.one;
        courseData.IsFinger = false;
        Dic_CourseData_200.Add(courseData.Id, courseData);

        courseData = new CourseData();
        courseData.Id = 2;
        courseData.showCondition = () =>
        {
            return false;
        };
        Dic_CourseData_200.Add(courseData.Id, courseData);
        #endregion

        #region 300
        courseData = new CourseData();
        courseData.Id = 1;
        courseData.Des = "切换至人员页面300";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 100;
        courseData.IsTearcher = false;
        courseData.SphereTarget = UIMainMenu._inst.BtnD.transform;

        courseData.BtnClickAll = (ga) =>
        {
        };
        // The switch to the Personnel menu runs after the advance, and Update's early return for
        // steps 2 and 3 then holds the other tracks.
        courseData.BtnClickTarget = (ga) =>
        {
            GoNext_300();
            UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Personnel;
        };
        courseData.showCondition = () =>
        {
            return PersonnelData.CanUpgrade(1);
        };
        courseData.IsLoop = false;

        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -304.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -70.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Tired of clicking? Let's look for some managers to help us.");
        courseData.IsArrow = true;
        courseData.ArrowPos = new Vector3(0, 100f, 0);
        courseData.ArrowRot = new Vector3(0, 0, 180);
        courseData.ArrowSca = Vector3.one;
        courseData.IsFinger = false;
        Dic_CourseData_300.Add(courseData.Id, courseData);

        courseData = new CourseData();
        courseData.Id = 2;
        courseData.Des = "购买人员300";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 125;
        courseData.IsTearcher = false;
        // This step has no SphereTarget at build time; the personnel prefab's button is looked up
        // only when the step is shown.
        courseData.setLater = () =>
        {
            return UIPersonnelPanel._inst.GetUIPersonnelPrefab(1).Btn_PersonnelCost.transform;
        };
        courseData.BtnClickAll = (ga) =>
        {
        };
        courseData.BtnClickTarget = (ga) =>
        {
            GoNext_300();
            // The cost is parsed from level-0 data for personnel 1; double.Parse uses the current
            // culture and throws FormatException on non-numeric text.
            PersonnelData.PersonnelUpgrade(1, double.Parse(PersonnelData.GetData(1, 0).cost_number));
        };
        // Waits until the panel exists and IsMoveEnd reports true, so the button's position is
        // read after the movement ends; personnel 1 must still be affordable.
        courseData.showCondition = () =>
        {
            if (UIPersonnelPanel._inst != null)
            {
                if (UIPersonnelPanel._inst.IsMoveEnd())
                {
                    return PersonnelData.CanUpgrade(1);
                }
                return false;
            }
            return false;
        };
        courseData.IsLoop = false;

        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -274.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -50.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Managers can help us auto collect money.");
        courseData.IsArrow = false;
        // The finger is drawn at half scale, 50 units below the target.
        courseData.IsFinger = true;
        courseData.ArrowPos = new Vector3(0, -50, 0);
        courseData.ArrowRot = new Vector3(0, 0, 0);
        courseData.ArrowSca = Vector3.one * 0.5f;
        Dic_CourseData_300.Add(courseData.Id, courseData);

        courseData = new CourseData();
        courseData.Id = 3;
        courseData.Des = "人员购买完成300";
        courseData.IsSphereSca = false;

        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -344.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -110.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Keep going,hire more manangers to help us.");
        courseData.IsArrow = false;
        courseData.IsFinger = false;
        // Any click advances to the end marker at step 4, which releases Update's early return for
        // track 300.
        courseData.BtnClickAll = (ga) =>
        {
            GoNext_300();
        };
        courseData.BtnClickTarget = (ga) =>
        {
        };
        courseData.showCondition = () =>
        {
            return true;
        };
        Dic_CourseData_300.Add(courseData.Id, courseData);

        courseData = new CourseData();
        courseData.Id = 4;
        courseData.showCondition = () =>
        {
            return false;
        };
        Dic_CourseData_300.Add(courseData.Id, courseData);
        #endregion

        #region 400
        courseData = new CourseData();
        courseData.Id = 1;
        courseData.Des = "切换至里程碑页面400";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 80;
        courseData.IsTearcher = false;
        courseData.SphereTarget = UIMainMenu._inst.BtnC.transform;

        courseData.BtnClickAll = (ga) =>
        {
        };
        courseData.BtnClickTarget = (ga) =>
        {
            GoNext_400();
            UIMainMenu._inst._MenuType = UIMainMenu.MenuType.Milestone;
        };
        // Triggers when any store reports OpenMilestone; the loop stops at the first match.
        courseData.showCondition = () =>
        {
            foreach (KeyValuePair<int, StoreData> item in DataManager._inst.GetDic_StoreData())
            {
                if (item.Value.OpenMilestone())
                {
                    return true;
                }
            }
            return false;
        };
        courseData.IsLoop = false;

        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -304.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -70.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Click here to check the business milestones.");
        courseData.IsArrow = true;
        courseData.ArrowPos = new Vector3(0, 100f, 0);
        courseData.ArrowRot = new Vector3(0, 0, 180);
        courseData.ArrowSca = Vector3.one;
        courseData.IsFinger = false;
        Dic_CourseData_400.Add(courseData.Id, courseData);

        courseData = new CourseData();
        courseData.Id = 2;
        courseData.Des = "查看里程碑详情400";
        courseData.IsSphereSca = true;
        courseData.SphereSca = 100;
        courseData.IsTearcher = false;
        // Returns the view button of the first store, in dictionary enumeration order, whose
        // OpenMilestone is true; if none matches, it falls back to prefab 1.
        courseData.setLater = () =>
        {
            foreach (KeyValuePair<int, StoreData> item in DataManager._inst.GetDic_StoreData())
            {
                if (item.Value.OpenMilestone())
                {
                    return UIMilestonePanel._inst.GetUIMilestonePrefab(item.Value.GetID()).Btn_View.transform;
                }
            }
            return UIMilestonePanel._inst.GetUIMilestonePrefab(1).Btn_View.transform;
        };
        courseData.BtnClickAll = (ga) =>
        {
        };
        // Repeats the same search to pass that store's id to the milestone list; if no store
        // matches here, id stays 0.
        courseData.BtnClickTarget = (ga) =>
        {
            GoNext_400();
            int id = 0;
            foreach (KeyValuePair<int, StoreData> item in DataManager._inst.GetDic_StoreData())
            {
                if (item.Value.OpenMilestone())
                {
                    id = item.Value.GetID();
                    break;
                }
            }
            UIMainMenu._inst.MilestoneListStoreID = id;
            UIMainMenu._inst._MenuType = UIMainMenu.MenuType.MilestoneList;
        };
        // Waits until the milestone panel exists and has finished moving before the step shows.
        courseData.showCondition = () =>
        {
            if (UIMilestonePanel._inst != null)
            {
                if (UIMilestonePanel._inst.IsMoveEnd())
                {
                    return true;
                }
                return false;
            }
            return false;
        };
        courseData.IsLoop = false;

        courseData.IsTearcher = true;
        courseData.TeacherPos = new Vector3(-197.4f, -304.6f, 0);
        courseData.MessageBGPos = new Vector3(09.36f, -70.01f, 0);
        courseData.MessageBGSize = new Vector2(623.5f, 183.56f);
        courseData.MessageText = string.Format("Unlock more milestones to get bonuses！");
        courseData.IsArrow = false;
        courseData.IsFinger = true;
        courseData.ArrowPos = new Vector3(0, -50f, 0);
        courseData.ArrowRot = new Vector3(0, 0, 0);
        courseData.ArrowSca = Vector3.one * 0.5f;
        Dic_CourseData_400.Add(courseData.Id, courseData);

        courseData = new CourseData();
        courseData.Id = 3;

        courseData.showCondition = () =>
        {
            return false;
        };
        Dic_CourseData_400.Add(courseData.Id, courseData);
        #endregion
    }
}
