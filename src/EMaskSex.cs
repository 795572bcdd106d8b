/// <summary>
/// Sex values: None zero, Male one, Female two.
/// </summary>
public enum EMaskSex
{
    None,
    Male,
    Female
}
