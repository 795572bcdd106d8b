/*
 * Declares an empty MonoBehaviour; it has no members and adds no behaviour.
 */
using UnityEngine;

public class PlayerGene : MonoBehaviour
{
}
