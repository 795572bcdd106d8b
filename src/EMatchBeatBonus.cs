/// <summary>
/// Bonus levels Lv1 to Lv5 hold one to five; Max is six.
/// </summary>
public enum EMatchBeatBonus
{
    None,
    Lv1,
    Lv2,
    Lv3,
    Lv4,
    Lv5,
    Max
}
