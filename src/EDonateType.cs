/// <summary>
/// Donation kinds: None is zero, Resource one, Etiquette two.
/// </summary>
public enum EDonateType
{
    None,
    Resource,
    Etiquette
}
