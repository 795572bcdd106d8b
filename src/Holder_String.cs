using UnityEngine;

/// <summary>
/// An asset holding one string (a bone path) that a bundle ships beside its models.
/// </summary>
public class Holder_String : ScriptableObject
{
    public string m_strStringContent = string.Empty;
}
