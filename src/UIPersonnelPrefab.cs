/*
 * Holds the references for one personnel row, which UIPersonnelPanel fills, sorts and animates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPersonnelPrefab : MonoBehaviour {
    
    public Image ImgPersonnelBG;
    public Image ImgPersonnel;
    public Image ImgCommodity;
    public UIText TXT_PersonnelName;
    public UIText TXT_PersonnelDes;
    public Button Btn_PersonnelCost;
    public UIText TXT_PersonnelCost;

}
