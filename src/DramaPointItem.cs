/*
 * Places a coloured progress dot under a given transform and toggles a grey overlay to mark it lit
 * or unlit. InitPoint reparents it, anchors it to the parent's bottom-left corner, tints it by
 * stage colour and leaves it unlit.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class DramaPointItem : MonoBehaviour {
    [SerializeField] Image m_PointImg;
    [SerializeField] Image m_GrayImg;

    public void InitPoint(Transform tf, Vector3 localPos, EStageColor stageColor)
    {
        RectTransform rectt = GetComponent<RectTransform>();
        rectt.SetParent(tf);
        // Being the first sibling draws it behind the parent's other children.
        rectt.SetAsFirstSibling();
        rectt.localScale = Vector3.one;
        rectt.anchorMin = Vector2.zero;
        rectt.anchorMax = Vector2.zero;
        rectt.anchoredPosition3D = localPos;

        switch(stageColor)
        {
            case EStageColor.Green:
                m_PointImg.color = Color.green;
                break;
            case EStageColor.White:
                m_PointImg.color = Color.white;
                break;
            case EStageColor.Yellow:
                m_PointImg.color = Color.yellow;
                break;
            // Unlisted colours fall back to green.
            default:
                m_PointImg.color = Color.green;
                break;
        }
        LightPoint(false);
    }

    public void LightPoint(bool light)
    {
        m_GrayImg.gameObject.SetActive(!light);
    }
}
