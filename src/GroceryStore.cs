using UnityEngine;

/// <summary>
/// The party menu's grocery page (a view part of MenuControl; the menu reads nothing from it).
/// </summary>
public class GroceryStore : MonoBehaviour
{
}
