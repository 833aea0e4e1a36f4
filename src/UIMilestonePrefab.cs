/*
 * Inspector references for one store row in the milestone panel; the panel fills its texts and
 * icon and animates the icon rings when the row is created.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMilestonePrefab : MonoBehaviour
{
    public Image ImgMilestoneBG;
    public Image ImgMilestoneIconBG;
    public Image ImgMilestoneIconBG1;
    public Image ImgMilestoneIconBG2;
    public Image ImgMilestoneIconBG3;
    public Image ImgMilestoneIcon;
    public UIText TXT_MilestoneName;
    public UIText TXT_MilestoneDes1;
    public UIText TXT_MilestoneDes2;
    public Button Btn_View;
    public UIText TXT_View;
}
