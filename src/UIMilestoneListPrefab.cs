/*
 * One recyclable tile in the milestone list grid; each frame the panel calls DragUp or DragDown,
 * and once the tile's world y crosses the matching threshold it asks the panel to move it to the
 * opposite end.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMilestoneListPrefab : MonoBehaviour
{
    public Image ImgMilestoneListBG;
    public Image ImgMilestoneListIcon;
    public UIText TXT_MilestoneListDes1;
    public UIText TXT_Level;
    public Image ImgLock;
    public Image ImgLockBlack;


    public float AutoMove_Top;
    public float AutoMove_Bottom;

    public void DragUp()
    {
        if (transform.position.y >= AutoMove_Top)
            UIMilestoneListPanel._inst.EnterFreePrefabFromTop(this);
    }

    public void DragDown()
    {
        if (transform.position.y <= AutoMove_Bottom)
            UIMilestoneListPanel._inst.EnterFreePrefabFromBottom(this);
    }
}
