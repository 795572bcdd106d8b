using Protocols;
using UnityEngine;

/// <summary>
/// The paint brush a doodle brush button stands for.
/// </summary>
public class DoodleBrushType : MonoBehaviour
{
    public EDGActivityDoodleBrushTypes m_DoodleBrushType;
}
