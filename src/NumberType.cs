/// <summary>
/// 数值显示格式
/// </summary>
public enum NumberType
{
    None,
    Scientific,
    Transpose,
}
