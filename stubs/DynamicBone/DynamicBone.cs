// Stand-in for the DynamicBone engine plug-in (spring bones for hair and cloth): no physics, only the members the game calls.
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public List<DynamicBoneCollider> m_Colliders = null;
}

public class DynamicBoneCollider : MonoBehaviour
{
}
