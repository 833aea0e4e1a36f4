/*
 * Holds the images, texts and video button of one item card, which UIItemPanel clones and fills
 * for each shown item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemPrefab : MonoBehaviour
{
    public Image ImgItemBG;
    public Image ImgItemIconBG;
    public Image ImgItemIconBG1;
    public Image ImgItemIconBG2;
    public Image ImgItemIconBG3;
    public Image ImgItemIcon;
    public UIText TXT_ItemName;
    public UIText TXT_ItemDes;
    public Button Btn_WatchVideo;
    public UIText TXT_WatchVideo;

}
