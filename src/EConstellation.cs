/// <summary>
/// Twelve zodiac signs plus None, which as zero is the default.
/// </summary>
public enum EConstellation
{
    None,
    Capricornus,
    Aquarius,
    Pisces,
    Aries,
    Taurus,
    Gemini,
    Cancer,
    Leo,
    Virgo,
    Libra,
    Scorpio,
    Sagittarius
}
