/// <summary>
/// 背景音乐类型
/// </summary>
public enum MusicType
{
    背景音乐A,
    背景音乐B,
}
