/// <summary>
/// Declaration order sets values 0 to 3: DoubleGrade_1, _10, _100, then _Max.
/// </summary>
public enum DoubleGradeType
{
    DoubleGrade_1,
    DoubleGrade_10,
    DoubleGrade_100,
    DoubleGrade_Max,
}
