/*
 * Moves the target player's UI camera, and the shared light, around the player in response to
 * touch and drag input. Setting TargetPlayer captures the camera's starting rotation and its
 * normalized zoom and height. OnPress records the starting two-finger spacing, and OnDrag turns
 * pinches into zoom, horizontal drags into orbit angle and vertical drags into height. RePosition
 * then rebuilds the camera pose from those three values. A target must be set before dragging,
 * because the camera reference comes from it.
 */
using Protocols;
using UnityEngine;
using UnityEngine.EventSystems;

public class FittingZoom : MonoBehaviour
{
	private GamePlayer m_TargetPlayer;

	private Camera m_ca;

	private Quaternion m_BeginRotation = new Quaternion(0f, 0f, 0f, 0f);

	private Vector3 m_LightLocalPosition;

	/// <summary>
	/// Near, Far, Top and Bottom are local-space anchor positions; zooming blends the Top and
	/// Bottom anchors toward Far.
	/// </summary>
	private Vector3 m_Near = new Vector3(0f, 1.17f, 2.1f);

	private Vector3 m_Far = new Vector3(0f, 2.22f, 10f);

	private Vector3 m_Top = new Vector3(0f, 1.81f, 2f);

	private Vector3 m_Bottom = new Vector3(0f, 0.37f, 2.2f);

	/// <summary>
	/// Zoom fraction: 0 at the near anchors and 1 at Far.
	/// </summary>
	private float m_xDistance;

	/// <summary>
	/// Height fraction: 0 at the bottom edge and 1 at the top edge.
	/// </summary>
	private float m_yDistance;

	private float m_Vertical = 100f;

	private float m_Rotation;

	private float m_MultiTouchDistance;

	private bool m_inited;

	public GamePlayer TargetPlayer
	{
		get
		{
			return this.m_TargetPlayer;
		}
		set
		{
			this.m_TargetPlayer = value;
			this.InitScrutinize();
		}
	}

	private void Update()
	{
	}

	private void InitScrutinize()
	{
		if (this.TargetPlayer != null)
		{
			this.m_ca = this.m_TargetPlayer.RoleUICamera.camera;
			this.m_BeginRotation = this.m_ca.transform.localRotation;
			// Zoom starts at the camera's current distance from m_Near, taken as a share of the
			// Near-to-Far span.
			this.m_xDistance = Vector3.Distance(this.m_Near, this.TargetPlayer.RoleUICamera.transform.localPosition) / Vector3.Distance(this.m_Near, this.m_Far);
			// Height starts at m_Near's place between Bottom and Top, not at the camera's own
			// height.
			this.m_yDistance = Vector3.Distance(this.m_Bottom, this.m_Near) / Vector3.Distance(this.m_Bottom, this.m_Top);
			if (GamePlayer.m_LightGo != null)
			{
				this.m_LightLocalPosition = GamePlayer.m_LightGo.transform.localPosition;
			}
		}
		else
		{
			this.m_ca = null;
			this.m_BeginRotation = new Quaternion(0f, 0f, 0f, 0f);
			this.m_xDistance = 0f;
			this.m_yDistance = 0f;
		}
		this.m_Rotation = 0f;
		this.m_MultiTouchDistance = 0f;
		this.m_inited = true;
	}

	public void OnPress(BaseEventData eventData)
	{
		if (this.TargetPlayer != null && Input.touchCount > 1)
		{
			// This spacing is the baseline for the next pinch step in OnDrag.
			this.m_MultiTouchDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
		}
	}

	public void OnDrag(BaseEventData eventData)
	{
		if (this.TargetPlayer != null)
		{
			PointerEventData pointerEventData = eventData as PointerEventData;
			Vector2 delta = pointerEventData.delta;
			if (Input.touchCount > 1)
			{
				float pinchDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				// Spreading the fingers lowers the zoom fraction: a spacing change from 300 to 400
				// adds (300-400)/100 = -1, which RePosition clamps to 0, the nearest view.
				this.m_xDistance += (this.m_MultiTouchDistance - pinchDistance) / this.m_Vertical;
				this.m_MultiTouchDistance = pinchDistance;
			}
			else if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			{
				this.m_Rotation += delta.x;
			}
			else
			{
				// The height change is scaled down by the camera's orthographic size, and dragging
				// up lowers the height fraction.
				float verticalDrag = delta.y / this.m_ca.orthographicSize;
				this.m_yDistance -= verticalDrag / this.m_Vertical;
			}
			this.RePosition();
		}
	}

	private void RePosition()
	{
		this.m_xDistance = Mathf.Clamp(this.m_xDistance, 0f, 1f);
		this.m_yDistance = Mathf.Clamp(this.m_yDistance, 0f, 1f);
		// For example, x=0 and y=1 puts the camera at m_Top, while x=1 gives m_Far whatever y is.
		Vector3 topPos = Vector3.Lerp(this.m_Top, this.m_Far, this.m_xDistance);
		Vector3 bottomPos = Vector3.Lerp(this.m_Bottom, this.m_Far, this.m_xDistance);
		this.m_ca.transform.localPosition = Vector3.Lerp(bottomPos, topPos, this.m_yDistance);
		// The rotation is reset to the start each time and then turned by the full accumulated
		// angle, so orbiting never compounds; RotateAround also moves the position set just above.
		this.m_ca.transform.localRotation = this.m_BeginRotation;
		this.m_ca.transform.RotateAround(this.TargetPlayer.transform.position, Vector3.up, this.m_Rotation);
		if (GamePlayer.m_LightGo != null)
		{
			// The light restarts from its saved local position so that it orbits in step with the
			// camera.
			GamePlayer.m_LightGo.transform.localPosition = this.m_LightLocalPosition;
			GamePlayer.m_LightGo.transform.localRotation = this.m_BeginRotation;
			GamePlayer.m_LightGo.transform.RotateAround(this.TargetPlayer.transform.position, Vector3.up, this.m_Rotation);
		}
	}
}
