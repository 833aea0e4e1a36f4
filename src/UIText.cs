/*
 * Text subclass that keeps a raw number string beside the displayed text and redraws it in the
 * format UIManager selects: unchanged, scientific or transposed. Setting NumberText stores the raw
 * value and formats it at once. Setting text clears the raw value, so later format changes leave
 * that text alone.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIText : Text
{
    [SerializeField]
    private string numberText;

    protected override void Start()
    {
        base.Start();
        // If UIManager._inst is not set at Start, this label never follows later format changes.
        if (UIManager._inst)
        {
            UIManager._inst.numberTypeChange   += NumberTypeChange;
        }
    }

    public new string text
    {
        get {
            return base.text;
        }
        set {
            numberText = null;
            base.text = value;
        }
    }

    public string TrueNumber()
    {
        return numberText;
    }

    public string NumberText 
    {
        get 
        {   
            return numberText;    
        }

        set 
        {
            numberText = value;
            base.text = numberText;
            // The raw value is shown first and then immediately reformatted for the current number
            // type.
            NumberTypeChange(UIManager._inst.GetNowNumberTyoe());
        }
    }

    void NumberTypeChange(NumberType numberType)
    {
        // An empty raw value marks plain text, which keeps whatever was last assigned.
        if (string.IsNullOrEmpty(numberText))
        {
            return;
        }
        switch (numberType)
        {
            case NumberType.None:
                base.text = numberText;
                break;
            case NumberType.Scientific:
                base.text = UIManager._inst.NumberToScientific(numberText);
                break;
            case NumberType.Transpose:
                base.text = UIManager._inst.NumberToTranspose(numberText);
                break;
        }
    }

    void Update()
    {
    }

}
