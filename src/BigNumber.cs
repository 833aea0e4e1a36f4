/*
 * Gives double arithmetic behind named helpers with no extra range handling, so results past
 * double's range become infinity. It also reads a three-component vector back from text.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 大数运算：金额和收益都用 double 计算
/// </summary>
public static class BigNumber
{
    public static double Add(double a, double b)
    {
        return a + b;
    }

    public static double Sub(double a, double b)
    {
        return a - b;
    }

    public static double Mul(double a, double b)
    {
        return a * b;
    }

    public static double Pow(double a, double b)
    {
        return System.Math.Pow(a, b);
    }

    /// <summary>
    /// 读回 Vector3.ToString() 的文字，如 "(1.0, 2.0, 3.0)"
    /// </summary>
    public static Vector3 Vector3_Parse(string str)
    {
        // Outer brackets and spaces are trimmed before splitting on commas, and each part is
        // parsed with the invariant culture. For example, "(1.0, 2.0, 3.0)" gives 1, 2, 3. Text
        // with fewer than three parts throws.
        string[] xyz = str.Trim('(', ')', ' ').Split(',');
        return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture),
            float.Parse(xyz[1], CultureInfo.InvariantCulture),
            float.Parse(xyz[2], CultureInfo.InvariantCulture));
    }
}
