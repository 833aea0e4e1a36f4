/// <summary>
/// 音效类型
/// </summary>
public enum SoundType
{
    按钮点击A,
    按钮点击B,
    界面展开,
    获取金币,
    商店升级,
}
