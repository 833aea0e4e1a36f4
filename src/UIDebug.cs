/*
 * Mirrors Unity log messages into an on-screen scroll view, colouring each by log type, with
 * buttons to show or hide the view, clear it and pause capture. HandleLog appends to a hidden
 * shadow Text. A coroutine then waits for the end of the frame so the shadow's preferred height
 * can be measured, moves the visible Text or grows the content rect, and copies the text across.
 * Awake finds its children by fixed paths under Panel and subscribes to
 * Application.logMessageReceived, and OnDestroy unsubscribes. The I, O, P and L keys emit test
 * messages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

/// <summary>
/// DEBUG输出输入框+按钮功能
/// </summary>
public class UIDebug : MonoBehaviour
{
    #region 变量

    /// <summary>
    /// Toggled by BtnDebugClick. It starts false, so the first click opens the view.
    /// </summary>
    private bool DebugOpen;
    private bool Lock;
    //Button
    private Button BtnDebug;
    private Button BtnSpace;
    private Button BtnClear;
    private Button BtnUpDown;
    //Transform
    private Transform Tr_ScrollView;
    //Text
    private Text TxtDebug;
    private RectTransform RT_TxtShow;
    private RectTransform RT_Content;
    //Drag Info
    private float BtnDebug_DragTime;
    private bool BtnDebug_Draging;

    private Text TxtShow;
    private Text TxtShadow;

    /// <summary>
    /// Preferred height of TxtShadow at the last layout update. IE_ChangeY compares against it to
    /// skip updates with no change and to work out how far Content must grow.
    /// </summary>
    float basic_txt_height;
    #endregion

    #region 内置函数

    void Awake()
    {
        Tr_ScrollView = transform.Find("Panel/Scroll View");
        BtnDebug = transform.Find("Panel/Button").gameObject.GetComponent<Button>();
        BtnSpace = transform.Find("Panel/ButtonSpace").gameObject.GetComponent<Button>();
        BtnClear = transform.Find("Panel/ButtonClear").gameObject.GetComponent<Button>();
        BtnUpDown = transform.Find("Panel/ButtonUpDown").gameObject.GetComponent<Button>();

        TxtDebug = transform.Find("Panel/Button/Text").gameObject.GetComponent<Text>();
        BtnDebug.gameObject.SetActive(true);

        TxtShow = transform.Find("Panel/Scroll View/Viewport/Content/Text").gameObject.GetComponent<Text>();
        TxtShadow = transform.Find("Panel/Scroll View/Viewport/Content/TextShadow").gameObject.GetComponent<Text>();
        TxtShow.text = string.Empty;
        TxtShadow.text = string.Empty;

        RT_TxtShow = TxtShow.GetComponent<RectTransform>();
        RT_Content = TxtShow.transform.parent.GetComponent<RectTransform>();

        // Paired with the removal in OnDestroy; without it the static event would keep calling
        // into a destroyed component.
        Application.logMessageReceived += HandleLog;
        DebugOpen = false;
        Lock = false;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    /// <summary>
    /// While Lock is set, messages are dropped, not queued. Log, Warning and Error are drawn white,
    /// yellow and red; Exception and Assert red as Error.
    /// </summary>
    private void HandleLog(string message, string stackTrace, LogType type)
    {
        if (Lock)return;

        string str = string.Empty;
        switch (type)
        {
            case LogType.Log:
                str = "FFFFFF";
                break;
            case LogType.Warning:
                str = "FFFF00";
                break;
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert:
                str = "FF0000";
                break;
        }
        // FF alpha is appended to the six-digit colour, so a warning becomes
        // <color=#FFFF00FF>message</color>.
        TxtShadow.text += string.Format("<color=#{0}FF>{1}</color>\n", str, message);
        // One coroutine is started for each message, and each one re-measures the shadow text
        // after the frame's layout.
        StartCoroutine(IE_ChangeY());
    }

    IEnumerator IE_ChangeY()
    {
        yield return new WaitForEndOfFrame();
        if (System.Math.Abs(TxtShadow.preferredHeight - basic_txt_height) > 0)
        {
            // Up to 1266 units tall, only the Text moves: a preferred height of 400 puts it at y =
            // -200.
            if (TxtShadow.preferredHeight <= 1266f)
            {
                RT_TxtShow.transform.localPosition = new Vector3(RT_TxtShow.transform.localPosition.x, TxtShadow.preferredHeight * -0.5f, 0);
            }
            else
            {
                // Past 1266 units, Content's top offset grows by the height increase: going from
                // 1300 to 1350 adds 50.
                RT_Content.offsetMax += new Vector2(0, 1 * Mathf.Abs(TxtShadow.preferredHeight - basic_txt_height));
            }
            // Stored before the copy so the next message measures its growth from this height.
            basic_txt_height = TxtShadow.preferredHeight;

            // The visible Text gets the new text only after the shadow has been measured, so it
            // trails the log by one frame.
            TxtShow.text = TxtShadow.text;
        }
    }

    public void BtnDebugClick()
    {
        DebugOpen = !DebugOpen;
        if (DebugOpen)
        {
            Tr_ScrollView.transform.localScale = Vector3.one;
            BtnSpace.transform.localScale = Vector3.one;
            BtnClear.transform.localScale = Vector3.one;
            BtnUpDown.transform.localScale = Vector3.one;
            TxtDebug.text = "CLOSE";
        }
        else
        {
            // A zero x scale collapses the scroll view while keeping it in the hierarchy, and the
            // three buttons shrink to nothing.
            Tr_ScrollView.transform.localScale = new Vector3(0f, 1f, 0f);
            BtnSpace.transform.localScale = Vector3.zero;
            BtnClear.transform.localScale = Vector3.zero;
            BtnUpDown.transform.localScale = Vector3.zero;
            TxtDebug.text = "UIDebug";
        }
        // Every click, whether opening or closing, also calls DataManager._inst.DoubleMoney.
        DataManager._inst.DoubleMoney();
    }

    public void BtnSpaceClcik()
    {
        Debug.Log("Space!          ");
    }

    public void BtnClearClick()
    {
        // With the height reset to zero and the text emptied, the next message is measured from
        // nothing. Zeroing both offsets returns Content to its anchors.
        basic_txt_height = 0;
        TxtShadow.text = string.Empty;
        TxtShow.text = string.Empty;
        RT_TxtShow.transform.localPosition = new Vector3(RT_TxtShow.transform.localPosition.x, 0, 0);
        RT_Content.offsetMax = Vector2.zero;
        RT_Content.offsetMin = Vector2.zero;
        Debug.LogWarning("Clear!         ");
    }

    public void BtnUPDownClick()
    {
        // While Lock is true, HandleLog drops incoming messages, and the label shows what the next
        // click will do.
        Lock = !Lock;
        if (Lock)
            BtnUpDown.transform.GetComponentInChildren<Text>().text = "UNLOCK";
        else
            BtnUpDown.transform.GetComponentInChildren<Text>().text = "LOCK";
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            Debug.Log("测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/测试数据/");
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            Debug.LogError("错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/错误数据/");
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.LogWarning("警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/警告数据/");
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            Debug.Log(":::" + TxtShow.preferredHeight);
        }
    }

    #endregion
    /// <summary>
    /// Returns the object's EventTrigger, adding one if none exists. If the object has a Button,
    /// its pressed colour is first set to half-transparent white.
    /// </summary>
    public static EventTrigger Get(GameObject go)
    {
        if (go.GetComponent<Button>())
        {
            Button btn = go.GetComponent<Button>();
            ColorBlock cb = btn.colors;
            cb.pressedColor = new Color(1f, 1f, 1f, 0.5f);
            btn.colors = cb;
        }
        EventTrigger listener = go.GetComponent<EventTrigger>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTrigger>();
        }
        return listener;
    }
}
