using System;
using UnityEngine;

/// <summary>
/// One stand layout of a dance scene: the spots the dancers take, in seat order.
/// </summary>
[Serializable]
public class StandPlayerPosition
{
    public Transform[] m_PlayerPosition;
}
