using UnityEngine;

/// <summary>
/// The dance scene's camera: each state has its own spot (m_StatePoints, by ESceneCameraState);
/// ChangeState moves the camera there for the number of dancers on stage.
/// </summary>
public class MSceneCamera : MonoBehaviour
{
    [SerializeField]
    private Camera m_TargetCamera;
    [SerializeField]
    private Transform[] m_StatePoints;

    private ESceneCameraState m_State = ESceneCameraState.Random;
    private int m_PlayerCount = 1;

    public Camera TargetCamera
    {
        get { return m_TargetCamera; }
    }

    public int PlayerCount
    {
        get { return m_PlayerCount; }
    }

    public void ChangeState(ESceneCameraState state, int playerCount)
    {
        m_State = state;
        m_PlayerCount = playerCount;
        int index = (int)state;
        if (m_StatePoints != null && index < m_StatePoints.Length && m_StatePoints[index] != null)
        {
            m_TargetCamera.transform.position = m_StatePoints[index].position;
            m_TargetCamera.transform.rotation = m_StatePoints[index].rotation;
        }
    }
}
