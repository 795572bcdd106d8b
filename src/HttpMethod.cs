/// <summary>
/// Request verbs; GET is zero and OPTIONS is five, in declared order.
/// </summary>
public enum HttpMethod
{
    GET,
    DELETE,
    HEAD,
    POST,
    PUT,
    OPTIONS
}
