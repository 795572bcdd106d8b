/*
 * Moves m_Point to an anchored y of 60 for a boss stage and 20 otherwise, with x and z at 0.
 */
using UnityEngine;

public class DramaAnchorPoint : MonoBehaviour
{
    [SerializeField]
    RectTransform m_Point;

    Vector3 normalPos = new Vector3(0, 20, 0);
    Vector3 bossPos = new Vector3(0, 60, 0);

    public void ChangePointPos(bool isBossStage)
    {
        m_Point.anchoredPosition3D = isBossStage ? bossPos : normalPos;
    }
}
