/*
 * Places a tutorial hint (text plus arrow) beside a target rectangle described by a GuideBody, and
 * highlights that target with a frame. RefreshUI does the whole layout: it clears the previous
 * frame, then moves this object to the body's world position. It then offsets the object by the
 * rect, text size and arrow size for the chosen direction and starts a ping-pong tween. Last, it
 * builds either the sliced frame image or an instantiated frame effect. RefreshUI and OnDisable
 * both call DestoryFrame, so at most one frame effect exists at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideBodyUI : MonoBehaviour 
{
    [SerializeField]
    GuideText m_GuideText;
    [SerializeField]
    RectTransform m_Arrow;

    [SerializeField]
    GameObject m_GameHallFramePrefab;
    [SerializeField]
    Image m_FrameImg;
    [SerializeField]
    Sprite[] m_FrameSprites;
    [SerializeField]
    GameObject m_MallFramePrefab;
    [SerializeField]
    GameObject m_ActivityFramePrefab;

    GuideBody m_GuideBody;
    RectTransform m_RectTransform;

    /// <summary>
    /// Instance created from one of the frame prefabs; null while no effect frame is shown.
    /// </summary>
    GameObject m_FrameEffect;

    public EGuideDirection Direction { get { return m_GuideBody.Direction; } }

	void Awake () 
    {
        m_RectTransform = GetComponent<RectTransform>();
        m_FrameImg.gameObject.SetActive(false);
	}

    void OnDisable()
    {
        DestoryFrame();
    }

    public void RefreshUI(GuideBody body)
    {
        DestoryFrame();

        m_GuideBody = body;
        m_GuideText.SetText(m_GuideBody.Desc);
        Rect rect = body.Rect;
        Vector2 tgtVector = Vector2.zero;
        Vector2 offset = body.Offset;

        m_RectTransform.position = body.WorldPosition;
        Vector2 pos = m_RectTransform.localPosition;

        // Centre of the target rect, measured from the anchor point in the parent's local space.
        // The frames are reparented to this object's parent, so this value can be used directly as
        // their local position.
        Vector2 lcPos = m_RectTransform.localPosition + new Vector3(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
        switch (body.Direction)
        {
            case EGuideDirection.Down:
                m_Arrow.localRotation = Quaternion.identity;
                m_Arrow.anchoredPosition = new Vector2(0, -m_GuideText.Size.y);
                // Down puts the box above the rect, so the arrow points down at it. Example: rect
                // (0,0,100,40), text size (200,60), arrow height 30 and zero offset give pos +=
                // (50, 40+30+30) = (50,100).
                pos += new Vector2(rect.x + rect.width / 2f + offset.x, rect.y + rect.height + m_GuideText.Size.y / 2f + m_Arrow.sizeDelta.y + offset.y);
                // In each case the tween target lies 10 units further from the rect than pos,
                // along the same axis.
                tgtVector = pos + new Vector2(0, 10);
                break;
            case EGuideDirection.Up:
                m_Arrow.localRotation = Quaternion.Euler(0, 0, 180);
                m_Arrow.anchoredPosition = new Vector2(0, 0);
                pos += new Vector2(rect.x + rect.width / 2f + offset.x, rect.y - m_GuideText.Size.y / 2f - m_Arrow.sizeDelta.y + offset.y);
                tgtVector = pos + new Vector2(0, -10);
                break;
            case EGuideDirection.Left:
                m_Arrow.localRotation = Quaternion.Euler(0, 0, 270);
                m_Arrow.anchoredPosition = new Vector2(-m_GuideText.Size.x / 2f, -m_GuideText.Size.y / 2f);
                pos += new Vector2(rect.x + rect.width + m_GuideText.Size.x / 2f + m_Arrow.sizeDelta.x + offset.x, rect.y + rect.height / 2f + offset.y);
                tgtVector = pos + new Vector2(10, 0);
                break;
            case EGuideDirection.Right:
                m_Arrow.localRotation = Quaternion.Euler(0, 0, 90);
                m_Arrow.anchoredPosition = new Vector2(m_GuideText.Size.x / 2f, -m_GuideText.Size.y / 2f);
                pos += new Vector2(rect.x - m_GuideText.Size.x / 2f - m_Arrow.sizeDelta.x + offset.x, rect.y + rect.height / 2f + offset.y);
                tgtVector = pos + new Vector2(-10, 0);
                break;
        }
        m_RectTransform.localPosition = pos;
        TweenPosition.Tween(gameObject, tgtVector, true, EaseType.Linear, LoopType.Pingpong, 0.5f, null);

        switch (body.Frame)
        {
            case EGuideFrame.Rectangle: 
                m_FrameImg.sprite = m_FrameSprites[0]; m_FrameImg.gameObject.SetActive(true); 
                break;
            case EGuideFrame.GameHall:
                m_FrameEffect = Instantiate(m_GameHallFramePrefab);
                break;
            case EGuideFrame.Mall:
                m_FrameEffect = Instantiate(m_MallFramePrefab);
                break;
            case EGuideFrame.Activity:
                m_FrameEffect = Instantiate(m_ActivityFramePrefab);
                break;
        }

        if (null != m_FrameEffect)
        {
            Transform effectTrans = m_FrameEffect.GetComponent<Transform>();
            // Frames go under this object's parent rather than under this object, so they do not
            // follow this object's own movement.
            effectTrans.SetParent(gameObject.transform.parent);
            if (body.Frame != EGuideFrame.Rectangle)
            {
                effectTrans.localPosition = Vector3.zero;
                effectTrans.localScale = Vector3.one;
            }
            else
            {
                effectTrans.localPosition = lcPos;
                effectTrans.localScale = new Vector3((rect.width + 10) / 100f, (rect.height + 10) / 100f, 1);
            }
            // Sorting is set so that the effect's renderers draw at the layer and order the guide
            // body asks for.
            EffectDepth depth = m_FrameEffect.AddComponent<EffectDepth>();
            depth.SortingLayerName = body.EffectSortingLayerName;
            depth.SortingOrder = body.EffectSortingOrder;
        }
        else if(m_FrameImg.gameObject.activeSelf)
        {
            m_FrameImg.rectTransform.SetParent(gameObject.transform.parent);
            m_FrameImg.rectTransform.localPosition = lcPos;
            // The frame image is 10 units larger than the rect on each side, and sliced drawing
            // keeps its borders from stretching.
            m_FrameImg.rectTransform.sizeDelta = new Vector2(rect.width + 20, rect.height + 20);
            m_FrameImg.type = Image.Type.Sliced;
        }

        m_GuideText.AdjustPosition();
    }

    void DestoryFrame()
    {
        // The frame image is hidden but stays under the parent it was moved to; RefreshUI places
        // it again when it is shown.
        m_FrameImg.gameObject.SetActive(false);
        if(m_FrameEffect != null)
        {
            Destroy(m_FrameEffect);
            m_FrameEffect = null;
        }
    }
}
