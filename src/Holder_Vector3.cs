using UnityEngine;

/// <summary>
/// An asset holding one vector (a position or rotation offset) that a bundle ships beside its models.
/// </summary>
public class Holder_Vector3 : ScriptableObject
{
    public Vector3 m_VectorContent = Vector3.zero;
}
