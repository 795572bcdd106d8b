/*
 * Serializable holder for an array of Transform points, set in the inspector.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
internal class ShoppingStreetState
{
    public Transform[] m_Points;
}
