/*
 * Extends ScenePartyObj with two serialized island transforms, a target transform and a movement
 * flag.
 */
using UnityEngine;
using StaticData;

public class MoveScenePartyObj : ScenePartyObj
{
    [SerializeField]
    private Transform MainIslandTrans;
    [SerializeField]
    private Transform SmallIslandTrans;
    private Transform targetTrans;
    bool m_Move;
}
