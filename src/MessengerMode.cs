/// <summary>
/// Two modes; DONT_REQUIRE_LISTENER is zero and so it is the default.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}
