/*
 * Scales a camera's view so the content framed at a reference aspect (960 by 540 by default) still
 * fits when the screen is narrower than that aspect. Start records the camera's original
 * orthographic size and field of view once. AdjustOrthographicSize runs at Start and again every
 * frame from Update, and each time it scales one of those recorded values or restores it.
 */
using UnityEngine;

public class SceneAdjustCamera : MonoBehaviour {

    [SerializeField]
    private float m_AspectWidth = 960f;
    [SerializeField]
    private float m_AspectHeight = 540f;
    Camera m_Camera;
    private float m_fOrthFov;
    private float m_fOrthSize;
	private enum ViewType
	{
		_2D, // Orthographic
		_3D  // Perspective
	}
	[SerializeField]
	private ViewType m_CameraMode = ViewType._3D;

	void Start () {

        m_Camera = gameObject.GetComponent<Camera>();
        // The originals are read only here. Each frame's result is computed from them rather than
        // from the last result, so repeated frames never compound the scaling.
        m_fOrthSize = m_Camera.orthographicSize;
        m_fOrthFov = m_Camera.fieldOfView;
        AdjustOrthographicSize();
	}

    void AdjustOrthographicSize()
    {
        float scaleX = Screen.width /m_AspectWidth;
        float scaleY = Screen.height /m_AspectHeight;

        // A narrower screen enlarges the view by scaleY / scaleX. At 1024x768, scaleX is about
        // 1.067 and scaleY about 1.422, so the factor is 1.333 and a 60 field of view becomes 80.
        // When the screen is as wide as the reference or wider, the original is restored.
        if (scaleX < scaleY)
        {
            if (m_CameraMode == ViewType._3D)
            {
                m_Camera.fieldOfView = (m_fOrthFov * scaleY / scaleX);
            }
            else
            {
                m_Camera.orthographicSize = (m_fOrthSize * scaleY / scaleX);
            }
        }
        else
        {
            if (m_CameraMode == ViewType._3D)
            {
                m_Camera.fieldOfView = m_fOrthFov;
            }
            else
            {
                m_Camera.orthographicSize = m_fOrthSize;
            }
        }
    }
	
	void Update () {
        
        AdjustOrthographicSize();
	}
}
