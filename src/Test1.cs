/*
 * On start, asks UIManager to scroll TargetImage's texture, then keeps computing
 * BigNumber.Pow(1.15, n-1) for a rising n from 601 and shows the results in the public string
 * fields. ImageTextureMove clones the image's material and tweens its texture offset endlessly
 * with DOTween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Test1 : MonoBehaviour
{
    private int number;

    public string X;
    public string Y;
    public string Z;
    public Image TargetImage;

    public string TestA;
    public string TestB;
    public string TestC;


    // Start is called before the first frame update
    void Start()
    {
        UIManager._inst.ImageTextureMove(TargetImage, Vector2.one, 1);
        number = 600;
        StartCoroutine(TestAB());
    }
    IEnumerator TestAB()
    {
        // The increment comes before the first wait, so the first value computed is for 601, which
        // is 1.15 raised to 600.
        number++;
        yield return new WaitForSecondsRealtime(0.01f);
        TestA = number.ToString();
        TestB = BigNumber.Pow(1.15f, number - 1).ToString();
        // When the text starts with "I", TestC keeps its previous value and only a log line is
        // written.
        if (TestB.Substring(0, 1).Equals("I"))
        {
            Debug.Log("number");
        }
        else
        {
            TestC = TestB;
        }
        // Each pass starts a new coroutine, so the sequence repeats about every 0.01 s of unscaled
        // time until the object is deactivated or destroyed.
        StartCoroutine(TestAB());
    }
    public void _Test1()
    {
        // The sum is just (1, 0); the offset is set outright, not added to the current one.
        TargetImage.material.mainTextureOffset = Vector2.zero + new Vector2(1, 0);
    }
    public void _Test2()
    {
        TargetImage.material.mainTextureOffset = Vector2.zero + new Vector2(-1, 0);
    }

    public void _Test3()
    {
        for (int i = 0; i < 100; i++)
        {
        }
    }

    public void _Test4()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    //图片流动
    public void ImageTextureMove(Image _image, Vector2 vector2, float time)
    {
        var material = _image.material;
        // The offset is reset on the source material before copying, so the clone starts at zero.
        material.mainTextureOffset = Vector2.zero;
        var newMaterial = new Material(material.shader)
        {
            color = material.color,
            doubleSidedGI = material.doubleSidedGI,
            enableInstancing = material.enableInstancing,
            globalIlluminationFlags = material.globalIlluminationFlags,
            hideFlags = material.hideFlags,
            mainTexture = material.mainTexture,
            mainTextureOffset = material.mainTextureOffset,
            mainTextureScale = material.mainTextureScale,
        };

        _image.material = newMaterial;
        Debug.Log("动");
        // SetLoops(-1) repeats forever, each loop restarting linearly from (0,0) to, for example,
        // (1,1) over time seconds.
        newMaterial.DOOffset(newMaterial.mainTextureOffset + vector2, time)
            .SetEase(Ease.Linear).SetLoops(-1);
    }
}
