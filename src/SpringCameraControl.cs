using UnityEngine;

/// <summary>
/// Keeps the scene camera at its offset from the followed target, easing toward it each frame.
/// </summary>
public class SpringCameraControl : MonoBehaviour
{
    [SerializeField]
    private Transform m_Target;
    [SerializeField]
    private Vector3 m_Offset = new Vector3(0f, 2f, -5f);
    [SerializeField]
    private float m_Spring = 5f;

    private void LateUpdate()
    {
        if (m_Target == null)
            return;
        transform.position = Vector3.Lerp(transform.position, m_Target.position + m_Offset, Mathf.Clamp01(m_Spring * Time.deltaTime));
        transform.LookAt(m_Target);
    }
}
