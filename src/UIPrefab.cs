/// <summary>
/// UI预制体名称（Resources/UI_Prefab 下的文件名）
/// </summary>
public enum UIPrefab
{
    /// <summary>
    /// Members take the values 0 to 11 in order, so reordering changes each member's int value.
    /// </summary>
    UICoverPanel,
    UIMainMenu,
    UIStoreManager,
    UICourse,
    UIOfflineProducePanel,
    UISettingPanel,
    UIMilestonePanel,
    UIMilestoneListPanel,
    UIPersonnelPanel,
    UIItemPanel,
    UIVideoPanel,
    UIFlyPanel,
}
