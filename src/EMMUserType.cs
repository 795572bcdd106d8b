/// <summary>
/// User kinds from Guest 1 to NormalUser 3; zero is unnamed.
/// </summary>
public enum EMMUserType
{
    Guest = 1,
    BindGuest,
    NormalUser
}
