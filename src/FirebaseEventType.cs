/// <summary>
/// 自定义事件类型
/// </summary>
public enum FirebaseEventType
{
    /// <summary>
    /// Members are named by their event label, and declaration order sets each integer value.
    /// </summary>
    用户在线时长,
    用户货币库存量,
    对应店面等级,
    购买员工等级,
    观看广告,
    完成新手引导,
    点击里程碑按钮,
    点击人员按钮,
    点击跳过道具,
    点击飘入广告,
    点击收益加成按钮,
}
