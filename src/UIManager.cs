/*
 * Serves as the scene's UI hub: Awake publishes the instance through _inst and measures the
 * canvas, Init builds the cover, main menu and store panels, and ShowCover then plays the intro
 * cover. Every panel comes from CreateUIPrefab, which loads each UIPrefab once from Resources and
 * reuses that object on later calls. Other helpers lock buttons, swap children between
 * GrayMaterial and the default canvas material, scroll tiled textures with DOTween, and format
 * times as text. Money strings are formatted through NumberToNowType according to NowNumberType,
 * and switching that mode fires numberTypeChange and then DataManager's moneyChange so listeners
 * redraw.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so reads from other components' Awake may run before it is assigned.
    /// </summary>
    public static UIManager _inst;
    public Material GrayMaterial;
    public bool Is_IPhoneX;
    public int ScreenWidth;
    public int ScreenHeight;
    /// <summary>
    /// Extra distance derived from the canvas height in Awake; it stays 0 when the height is 1344
    /// or more.
    /// </summary>
    public float ScreenDisA;
    public Image UICoverPanel;
    public Image ImgCover;

    /// <summary>
    /// Cache keyed by the UIPrefab enum name; it holds one instance per name for the life of this
    /// manager.
    /// </summary>
    Dictionary<string, GameObject> Dic_UIPrefab = new Dictionary<string, GameObject>();

    public delegate void NumberTypeChange(NumberType numberType);
    public NumberTypeChange numberTypeChange;

    private NumberType NowNumberType;

    void Awake()
    {
        _inst = this;
        // Width and height come from this object's RectTransform sizeDelta and are cut to int.
        ScreenWidth = (int)gameObject.transform.GetComponent<RectTransform>().sizeDelta.x;
        ScreenHeight = (int)gameObject.transform.GetComponent<RectTransform>().sizeDelta.y;
        ScreenDisA = 0f;
        if (ScreenHeight < 1344)
        {
            ScreenDisA = 1344 - ScreenHeight;
            // Example: a height of 1200 gives (1344 - 1200) * 0.872 = 125.568.
            ScreenDisA = ScreenDisA * 0.872f;
        }
        Is_IPhoneX = false;
    }

    /// <summary>
    /// Scratch values for HandleBigNumber, kept as fields and overwritten on every call.
    /// </summary>
    private int index;
    private int less;
    public string TestNumber;

    public void ShowCover()
    {
        UICoverPanel.transform.localScale = Vector3.one;
        // The empty "wait" object only carries a 1.75 s tween that acts as a timer, so CoverEnd
        // fires before the fade starts at 2 s.
        GameObject o = new GameObject("wait");

        o.transform.DOLocalMoveX(o.transform.localPosition.x + 10f, 1.75f).SetEase(Ease.Linear).OnComplete(() => {
            Debug.Log("CoverEnd");
            MainManager._inst.CoverEnd();
        });
        // The cover panel needs a CanvasGroup; it is deactivated only after the 1 s fade, which
        // starts after a 2 s delay.
        UICoverPanel.GetComponent<CanvasGroup>().DOFade(0f, 1f).SetDelay((2f)).OnComplete(() =>
        {
            UICoverPanel.gameObject.SetActive(false);
        });
        SoundManager._inst.CreateSound(SoundType.商店升级);
    }

    public void Init()
    {
        // UICoverPanel must be assigned here before ShowCover runs.
        UICoverPanel = CreateUIPrefab(UIPrefab.UICoverPanel).GetComponent<Image>();
        CreateUIPrefab(UIPrefab.UIMainMenu);
        // The store is parented under the main menu's Ga_Contect, so the main menu has to be
        // created first.
        CreateUIPrefab(UIPrefab.UIStoreManager, UIMainMenu._inst.Ga_Contect);
        _UIStoreManager().CreateUIStore();
        NowNumberType = NumberType.Transpose;

    }
    #region Ui_函數管理
    public UIStoreManager _UIStoreManager()
    {
        return UIStoreManager._inst;
    }
    #endregion

    public string HandleBigNumber(double number)
    {
        string s_number = number.ToString();

        if (!s_number.Contains("E"))
        {
            index = s_number.IndexOf('.');
            if (index > 0)
            {
                // The substring runs from the dot to one character before the end, so its length
                // equals the number of digits after the dot.
                less = s_number.Substring(index, s_number.Length - index - 1).Length;
                if (less >= 2)
                {
                    // Cuts the fraction to two digits without rounding: 3.14159 becomes "3.14".
                    // Strings in E form are returned as ToString produced them.
                    s_number = s_number.Substring(0, index + 1 + 2);
                }
            }
        }
        return s_number;
    }

    public void SetButtonLocked(Button button, bool Lock)
    {
        // ColorBlock is a struct, so it is edited as a copy and written back to button.colors at
        // the end.
        ColorBlock cb = button.colors;

        float nor = 0.5f;
        Color low = new Color(nor, nor, nor, 1);

        if (Lock)
        {
            cb.normalColor = low;
            cb.highlightedColor = low;
            cb.pressedColor = low;
            cb.pressedColor = low;
            // Turning off raycastTarget on the button's image stops it from receiving clicks while
            // it is locked.
            button.image.raycastTarget = false;
        }
        else
        {
            cb.normalColor = Color.white;
            cb.highlightedColor = Color.white;
            cb.pressedColor = Color.gray;
            cb.pressedColor = Color.gray;
            button.image.raycastTarget = true;
        }


        button.colors = cb;
    }

    //纹理滚动
    public void ImageTextureMove(Image _image, Vector2 vector2, float time)
    {
        Material m = _image.material;
        // The offset is reset on the image's current material before it is copied.
        m.mainTextureOffset = Vector2.zero;

        // The image gets its own copy of the material, so the scrolling offset does not move other
        // images that share the original.
        Material material = new Material(m.shader)
        {
            color = m.color,
            doubleSidedGI = m.doubleSidedGI,
            enableInstancing = m.enableInstancing,
            globalIlluminationFlags = m.globalIlluminationFlags,
            hideFlags = m.hideFlags,
            mainTexture = m.mainTexture,
            mainTextureOffset = m.mainTextureOffset,
            mainTextureScale = m.mainTextureScale
        };

        _image.material = material;

        // Repeat wrapping is set on the texture itself, so it also applies to every other user of
        // that texture.
        _image.mainTexture.wrapMode = TextureWrapMode.Repeat;
        // Shifts the offset by vector2 over the given time at linear speed and loops without end
        // (-1).
        material.DOOffset(material.mainTextureOffset + vector2, time).SetEase(Ease.Linear).OnComplete(() => { material.mainTextureOffset = new Vector2(1, 1); }).SetLoops(-1);
    }

    //UpDownFrame
    public void ImageMove(Image image, Vector2 vector2_time)
    {
        bool _x = vector2_time.x >= 0;
        bool _y = vector2_time.y >= 0;

        image.type = Image.Type.Tiled;//平铺
        image.mainTexture.wrapMode = TextureWrapMode.Repeat;//排列为重复
        RectTransform rect = image.GetComponent<RectTransform>();
        // The rect is doubled and the pivot moves between 0.25 and 0.75, so each loop shifts the
        // tiled image by half the doubled size, which equals its original size.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x * 2, rect.sizeDelta.y * 2);
        // The sign of each component picks the direction. For example, x = 3 moves pivot x from
        // 0.25 to 0.75 every 3 seconds, and x = -3 moves it from 0.75 to 0.25.
        rect.pivot = new Vector2(_x ? 0.25f : 0.75f, _y ? 0.25f : 0.75f);
        rect.DOPivotX(_x ? 0.75f : 0.25f, Mathf.Abs(vector2_time.x)).OnComplete(() => { rect.pivot = new Vector2(_x ? 0.25f : 0.75f, rect.pivot.y); }).SetEase(Ease.Linear).SetLoops(-1);
        rect.DOPivotY(_y ? 0.75f : 0.25f, Mathf.Abs(vector2_time.y)).OnComplete(() => { rect.pivot = new Vector2(rect.pivot.x, _y ? 0.25f : 0.75f); }).SetEase(Ease.Linear).SetLoops(-1);
    }

    //设置变灰
    public void SetColor_Gray(Transform target)
    {
        // The list includes target itself and, by default, only active children.
        Transform[] ts = target.GetComponentsInChildren<Transform>();

        for (int i = 0; i < ts.Length; i++)
        {
            // Image is checked first, so an object that has both components only has its Image
            // changed.
            if (ts[i].GetComponent<Image>())
            {
                ts[i].GetComponent<Image>().raycastTarget = false;
                ts[i].GetComponent<Image>().material = GrayMaterial;
            }
            else if (ts[i].GetComponent<UIText>())
            {
                ts[i].GetComponent<UIText>().raycastTarget = false;
                ts[i].GetComponent<UIText>().material = GrayMaterial;
            }
        }
    }

    //设置变回彩色
    public void SetColor_Normal(Transform target)
    {
        Transform[] ts = target.GetComponentsInChildren<Transform>();

        for (int i = 0; i < ts.Length; i++)
        {
            if (ts[i].GetComponent<Image>())
            {
                ts[i].GetComponent<Image>().raycastTarget = true;
                ts[i].GetComponent<Image>().material = Canvas.GetDefaultCanvasMaterial();
            }
            else if (ts[i].GetComponent<UIText>())
            {
                // Text raycasts stay off here as well, so only Image components become clickable
                // again.
                ts[i].GetComponent<UIText>().raycastTarget = false;
                ts[i].GetComponent<UIText>().material = Canvas.GetDefaultCanvasMaterial();
            }
        }
    }


    //创建UI預製體
    public GameObject CreateUIPrefab(UIPrefab ui_name, Transform parent = null)
    {
        GameObject ui_prefab = null;
        string name = ui_name.ToString();
        //判斷字典中是否有 該UI  如果沒有加列
        if (Dic_UIPrefab.ContainsKey(name))
        {
            //獲取物件
            ui_prefab = Dic_UIPrefab[name];
        }
        else
        {
            //生成
            ui_prefab = Instantiate(Resources.Load<GameObject>("UI_Prefab/" + name), parent == null ? transform : parent);

            //將該物件壓入字典
            Dic_UIPrefab.Add(name, ui_prefab);
        }

        // Every call, new or cached, reactivates the object, resets its scale and position, and
        // puts it last among its siblings so it draws on top.
        ui_prefab.transform.gameObject.SetActive(true);
        ui_prefab.transform.localScale = Vector3.one;
        ui_prefab.transform.localPosition = Vector3.zero;
        ui_prefab.transform.name = ui_prefab.transform.name.Replace("(Clone)", string.Empty);
        ui_prefab.transform.SetAsLastSibling();

        return ui_prefab;
    }
    #region Utility


    public string ParseTimeA(double time)
    {
        // Hours are not capped at 24. Example: 3725.9 gives 1 h, then 125.9 s gives 2 min, then
        // 5.9 s gives 5, so the result is "01:02:05".
        int hour = (int)(time / 3600);
        time -= hour * 3600;
        int min = (int)(time / 60);
        time -= min * 60;
        int sec = (int)time;

        string h = (hour >= 10) ? hour.ToString() : "0" + hour;
        string m = (min >= 10) ? min.ToString() : "0" + min;
        string s = (sec >= 10) ? sec.ToString() : "0" + sec;
        return string.Format("{0}:{1}:{2}", h, m, s);

    }

    public string ParseTimeB(double time)
    {
        Debug.Log("time:"+ time);
        int hour = (int)(time / 3600);
        time -= hour * 3600;
        // Example: 90061 s gives 25 h, split into 1 day and 1 h, so the result is "1DAY01:01:01".
        // The day part appears only when days are above 0.
        int day = hour / 24;
        hour -= day * 24;
        int min = (int)(time / 60);
        time -= min * 60;
        int sec = (int)time;

        string h = (hour >= 10) ? hour.ToString() : "0" + hour;
        string m = (min >= 10) ? min.ToString() : "0" + min;
        string s = (sec >= 10) ? sec.ToString() : "0" + sec;

        if (day > 0)
        {
            return string.Format("{0}DAY{1}:{2}:{3}", day, h, m, s);
        }

        return string.Format("{0}:{1}:{2}", h, m, s);

    }

    public string ParseMilSec(string mil_sec)
    {
        //截出秒數
        string[] mills = mil_sec.Split('.');
        string result = string.Empty;

        // Only a string with exactly one dot is handled. "12.5" gives "50" and "12.345" gives
        // "34", while no dot or several dots give "00". "12." gives an empty string because
        // neither length branch matches.
        if (mills.Length == 2)
        {
            result = mil_sec.Split('.')[1];
            //差補自數
            if (result.Length == 1)
            {
                result += "0";
            }
            else if (result.Length >= 2)
            {
                result = result.Substring(0, 2);
            }

        }
        else
        {
            result = "00";
        }

        return result;

    }
    #endregion
    #region Math

    #endregion

    #region 数值格式
    public NumberType GetNowNumberTyoe()
    {
        return NowNumberType;
    }

    /// <summary>
    /// Subscribers are notified first, then DataManager's moneyChange, so displayed money is
    /// redrawn in the new format.
    /// </summary>
    public void SetNumberType(NumberType type)
    {
        NowNumberType = type;
        if (numberTypeChange != null)
            numberTypeChange(NowNumberType);

        if (DataManager._inst.moneyChange != null)
            DataManager._inst.moneyChange();
    }

    public void ChangeNumberType()
    {
        // None is only a starting value here; once left, the cycle alternates between Transpose
        // and Scientific. Any other value is kept as it is, but both callbacks still fire.
        if (NowNumberType == NumberType.None)
        {
            NowNumberType = NumberType.Transpose;
        }
        else if (NowNumberType == NumberType.Transpose)
        {
            NowNumberType = NumberType.Scientific;
        }
        else if (NowNumberType == NumberType.Scientific)
        {
            NowNumberType = NumberType.Transpose;
        }
        if (numberTypeChange != null)
            numberTypeChange(NowNumberType);

        if (DataManager._inst.moneyChange != null)
            DataManager._inst.moneyChange();
    }

    public string NumberToScientific(string number)
    {
        string _number = number;
        int _num = 6;
        if (number.Contains("E"))
        {
            // For E input, the mantissa keeps at most two decimals and the exponent is kept:
            // "1.23456E+15" becomes "1.23E+15".
            string[] All_Number = number.Split('E');
            string All_Number_a = All_Number[0];
            string[] Number = All_Number_a.Split('.');
            string Number_b = string.Empty;
            if (Number.Length == 2)
            {
                Number_b = Number[1];
                if (Number_b.Length >= 2)
                {
                    Number_b = Number_b.Substring(0, 2);
                }
                _number = Number[0] + "." + Number_b + "E" + All_Number[1];
            }
            else
            {
                _number = Number[0] + "E" + All_Number[1];
            }
        }
        else
        {
            string[] numbers = number.Split('.');
            string Number_a = numbers[0];
            string Number_b = string.Empty;

            if (numbers.Length == 2)
            {
                Number_b = numbers[1];
                if (Number_a.Length >= _num)
                {
                    // An integer part of at least 6 digits becomes one digit, a dot, the next two
                    // digits and an unpadded exponent, and the fraction is dropped. "1234567.89"
                    // gives "1.23E+6", while "123.456" gives "123.45".
                    _number = Number_a.Substring(0, 1) + "." + Number_a.Substring(1, 2) + "E" + "+" + (Number_a.Length - 1).ToString();
                }
                else
                {
                    if (Number_b.Length >= 2)
                    {
                        Number_b = Number_b.Substring(0, 2);
                    }
                    _number = Number_a + "." + Number_b;
                }
            }
            else
            {
                if (Number_a.Length >= _num)
                {
                    _number = Number_a.Substring(0, 1) + "." + Number_a.Substring(1, 2) + "E" + "+" + (Number_a.Length - 1).ToString();
                }
            }
        }


        return "$ " + _number;
    }

    public string NumberToTranspose(string number)
    {
        List<CSVScriptList.transpose> transposes = TransposeData.GetList();

        string _number = number;
        // The first table row's number is both the digit count that triggers a suffix and the
        // power of ten at which suffixes start.
        int _num = int.Parse(transposes[0].number);
        if (!number.Contains("E"))
        {
            string[] numbers = number.Split('.');
            string Number_a = numbers[0];
            string Number_b = string.Empty;
            if (numbers.Length == 2)
            {
                Number_b = numbers[1];
                if (Number_a.Length > _num)
                {
                    // Plain integers with more digits than the first row's number are rewritten into
                    // E form with five mantissa digits, so the suffix step below handles both
                    // inputs. Substring(1, 5) needs the integer part to have at least six digits.
                    number = Number_a.Substring(0, 1) + "." + Number_a.Substring(1, 5) + "E" + "+" + (Number_a.Length - 1).ToString();
                }
                else
                {
                    if (Number_b.Length >= 2)
                    {
                        Number_b = Number_b.Substring(0, 2);
                    }
                    number = Number_a + "." + Number_b;
                }
            }
            else
            {
                if (Number_a.Length > _num)
                {
                    number = Number_a.Substring(0, 1) + "." + Number_a.Substring(1, 5) + "E" + "+" + (Number_a.Length - 1).ToString();
                }
            }
        }

        _number = number;
        if (number.Contains("E"))
        {
            string[] All_Number = number.Split('E');
            string All_Number_a = All_Number[0];
            string All_Number_b = All_Number[1].Replace("+", string.Empty);
            string[] Number = All_Number_a.Split('.');
            string Number_a = Number[0];
            string Number_b = Number.Length == 2 ? Number[1] : string.Empty;


            // This is the total power of ten, counting the integer digits of the mantissa as well
            // as the exponent.
            int All_Num_b = Number_a.Length - 1 + int.Parse(All_Number_b);
            if (All_Num_b >= _num)
            {
                All_Num_b -= _num;
                // Every three powers of ten past the threshold move one row down the table,
                // clamped to the last row.
                int transposeIndex = (All_Num_b / 3);
                string transposeName = transposes[Mathf.Min(transposeIndex, transposes.Count - 1)].digit;

                All_Num_b = All_Num_b % 3;

                string new_Number_a = Number_a;
                // The remainder mod 3 moves that many fraction digits into the integer part,
                // padding with zeros if there are too few. Example with a threshold of 5:
                // "1234567" becomes "1.23456E+6", the power is 6, giving row 0 and a remainder of
                // 1, which yields "12.34" followed by row 0's digit.
                for (int i = 0; i < All_Num_b; i++)
                {
                    if (Number_b.Length >= i + 1)
                    {
                        new_Number_a += Number_b.Substring(i, 1);
                    }
                    else
                    {
                        new_Number_a += "0";
                    }
                }

                if (Number_b.Length > All_Num_b)
                {
                    new_Number_a += ".";
                    new_Number_a += (Number_b.Length - All_Num_b) >= 1 ? Number_b.Substring(All_Num_b, 1) : string.Empty;
                    new_Number_a += (Number_b.Length - All_Num_b) >= 2 ? Number_b.Substring(All_Num_b + 1, 1) : string.Empty;
                }
                _number = new_Number_a + transposeName;
            }
            else
            {
                // Below the threshold the mantissa is rebuilt as a plain value through
                // BigNumber.Mul and BigNumber.Pow.
                _number = BigNumber.Mul(double.Parse(All_Number_a), BigNumber.Pow(10, All_Num_b)).ToString();
            }
        }
        // A ".00" is removed anywhere in the string, so "12.00" becomes "12".
        _number = _number.Replace(".00", string.Empty);
        return "$ " + _number;
    }

    public string NumberToNowType(string number)
    {
        switch (NowNumberType)
        {
            // Any value that is not listed falls through to None and returns the input without the
            // "$ " prefix.
            default:
            case NumberType.None:
                return number;
            case NumberType.Scientific:
                return NumberToScientific(number);
            case NumberType.Transpose:
                return NumberToTranspose(number);
        }
    }
    #endregion

    /// ColorHex : "#9CA5D3"
    public string TextColor(string str, Color color, int size = 0)
    {
        // Alpha is dropped, so only the RGB part reaches the rich-text tag.
        string color_str = ColorUtility.ToHtmlStringRGB(color);

        // A size of 0 means no size tag is added.
        if (size == 0)
            return string.Format("<color=#{0}>{1}</color>", color_str, str);

        return string.Format("<color=#{0}><size={1}>{2}</size></color>", color_str, size, str);
    }
}
