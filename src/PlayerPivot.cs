/*
 * Creates three helper transforms under the owner's body node that follow the Bip node's
 * horizontal position every frame. PlayerToZ keeps world rotation at identity, PlayerRot turns
 * with the body, and PlayerToCamH yaws toward the scene camera. Awake needs a GamePlayer on the
 * same object whose RoleBody already has a Bip node; without one the helpers are not created.
 * OnDestroy destroys them.
 */
using UnityEngine;

public class PlayerPivot : MonoBehaviour
{
    private GamePlayer m_OwnerPlayer;

    private Transform m_PlayerToZ;
    public Transform PlayerToZ { get { return m_PlayerToZ; } }
    private Transform m_PlayerRot;
    public Transform PlayerRot { get { return m_PlayerRot; } }
    private Transform m_PlayerCamH;
    public Transform PlayerToCamH { get { return m_PlayerCamH; } }

    void Awake()
    {
        m_OwnerPlayer = this.gameObject.GetComponent<GamePlayer>();

        if (m_OwnerPlayer.RoleBody.BipNode != null)
        {
            Vector3 v3LocalPosition = m_OwnerPlayer.RoleBody.BipNode.localPosition;
            // Zeroing y keeps the helpers at the body's base height, so they follow only the Bip's
            // X and Z motion.
            v3LocalPosition.y = 0;

            GameObject go = new GameObject("PlayerToZ");
            m_PlayerToZ = go.transform;
            m_PlayerToZ.SetParent(m_OwnerPlayer.RoleBody.BodyNode);
            m_PlayerToZ.localPosition = v3LocalPosition;
            m_PlayerToZ.localScale = Vector3.one;
            m_PlayerToZ.rotation = Quaternion.identity;

            go = new GameObject("PlayerRot");
            m_PlayerRot = go.transform;
            m_PlayerRot.SetParent(m_OwnerPlayer.RoleBody.BodyNode);
            m_PlayerRot.localPosition = v3LocalPosition;
            m_PlayerRot.localScale = Vector3.one;
            // Matching the body's world rotation gives a local identity rotation, and Update never
            // resets it, so this helper turns with the body.
            m_PlayerRot.rotation = m_OwnerPlayer.RoleBody.BodyNode.rotation;

            go = new GameObject("PlayerToCamH");
            m_PlayerCamH = go.transform;
            m_PlayerCamH.SetParent(m_OwnerPlayer.RoleBody.BodyNode);
            m_PlayerCamH.localPosition = v3LocalPosition;
            m_PlayerCamH.localScale = Vector3.one;
            this.AdjustPlayerCamH();
        }
    }

    void Update()
    {
        if (m_OwnerPlayer.RoleBody.BipNode != null)
        {
            Vector3 v3LocalPosition = m_OwnerPlayer.RoleBody.BipNode.localPosition;
            v3LocalPosition.y = 0;
            m_PlayerToZ.localPosition = v3LocalPosition;
            // Reset every frame so this helper ignores the body's rotation.
            m_PlayerToZ.rotation = Quaternion.identity;
            m_PlayerRot.localPosition = v3LocalPosition;
            m_PlayerCamH.localPosition = v3LocalPosition;
            this.AdjustPlayerCamH();
        }
    }

    void OnDestroy()
    {
        if (m_PlayerToZ != null)
            Destroy(m_PlayerToZ.gameObject);
        if (m_PlayerRot != null)
            Destroy(m_PlayerRot.gameObject);
        if (m_PlayerCamH != null)
            Destroy(m_PlayerCamH.gameObject);
    }

    private void AdjustPlayerCamH()
    {
        if (MSceneBehaviour.Current != null && MSceneBehaviour.Current.CurSceneCamera != null)
        {
            if (MSceneBehaviour.Current.CurSceneCamera.orthographic)
            {
                // With an orthographic camera every point shares one view direction, so the helper
                // just keeps its local rotation at zero.
                m_PlayerCamH.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                // In perspective the helper looks at the camera and then keeps only the local Y
                // angle, so it turns about the vertical axis and never tilts toward a camera above
                // or below.
                m_PlayerCamH.LookAt(MSceneBehaviour.Current.CurSceneCamera.transform.position);
                Vector3 temp = m_PlayerCamH.localEulerAngles;
                temp.x = 0;
                temp.z = 0;
                m_PlayerCamH.localEulerAngles = temp;
            }
        }
    }

}
