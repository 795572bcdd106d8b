/*
 * Scrolls an orthographic camera vertically within limits that are recomputed at Awake so the
 * visible world span matches a 960x540 reference at any screen aspect.
 */
using UnityEngine;

public class GVGCamera : MonoBehaviour
{
    [SerializeField]
    private Camera m_TargetCamera;

    private float m_CamMaxValue;

    private float m_CamMinValue = -9.8f;

    private float m_MoveInfactor = 50f;

    private float m_OriSize = 5f;

    private float m_OriMinY = -9.8f;

    private float m_OriMaxY = 0.2f;

    private float m_AspectWidth = 960f;

    private float m_AspectHeight = 540f;

    /// <summary>
    /// Moves down by moveValue/50 world units, clamped; for example, 100 moves 2 units. Returns -1
    /// at the top limit, 1 at the bottom limit and 0 otherwise.
    /// </summary>
    public int Move(float moveValue)
    {
        Vector3 position = m_TargetCamera.transform.position;
        position.y -= moveValue / m_MoveInfactor;
        position.y = Mathf.Clamp(position.y, m_CamMinValue, m_CamMaxValue);
        m_TargetCamera.transform.position = position;
        if (position.y >= m_CamMaxValue)
        {
            return -1;
        }
        if (position.y <= m_CamMinValue)
        {
            return 1;
        }
        return 0;
    }

    private void AdjustCamera()
    {
        float widthScale = Screen.width / m_AspectWidth;
        float heightScale = Screen.height / m_AspectHeight;
        // A screen wider than 16:9 shrinks the size; for example, 2400x1080 gives 5*2/2.5 = 4.
        m_TargetCamera.orthographicSize = m_OriSize * heightScale / widthScale;
        // Both limits shift so the edges seen stay at 5.2 and -14.8; with size 4, max is 1.2 and
        // min is -10.8, and with size 5 they are 0.2 and -9.8.
        m_CamMaxValue = m_OriMaxY - (m_TargetCamera.orthographicSize - m_OriSize);
        m_CamMinValue = m_CamMaxValue - (m_OriMaxY - m_OriMinY + m_OriSize * 2f - m_TargetCamera.orthographicSize * 2f);
        m_TargetCamera.transform.localPosition = new Vector3(0f, m_CamMaxValue, m_TargetCamera.transform.localPosition.z);
    }

    private void Awake()
    {
        AdjustCamera();
    }
}
