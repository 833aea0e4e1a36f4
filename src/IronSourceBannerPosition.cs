/// <summary>
/// Banner positions with explicit values that start at one: TOP is 1, BOTTOM is 2.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}
