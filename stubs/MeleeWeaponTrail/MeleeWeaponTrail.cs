// Stand-in for the MeleeWeaponTrail engine plug-in (a swept trail mesh behind a moving object): no mesh, only the members the game calls.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    // The object the trail mesh is drawn on.
    public GameObject _trailObject;
}
