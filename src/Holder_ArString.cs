using UnityEngine;

/// <summary>
/// An asset holding a list of strings (bone paths, animation names, texture names) that a bundle
/// ships beside its models.
/// </summary>
public class Holder_ArString : ScriptableObject
{
    public string[] m_szStringContent = new string[0];
}
