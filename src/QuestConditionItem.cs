/*
 * Shows one quest condition row, with a numbered description and reached/required progress, and
 * sizes it to fit the text. InitQuestConditionItem attaches the row to a parent and hides it.
 * RefreshItemData fills the row, sets its height and shows it, and GetLayoutHight returns that
 * height to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestConditionItem : MonoBehaviour
{

    #region public method
    [SerializeField]
    private Text m_TxtDescription;

    [SerializeField]
    private Text m_TxtReachItemStatus;

    [SerializeField]
    private LayoutElement m_QuestConditionItemLayoutElement;

    /// <summary>
    /// Resets z and scale after reparenting so the row lies flat at unit size under the new parent,
    /// then keeps it hidden until it is filled.
    /// </summary>
    public void InitQuestConditionItem(Transform parentTransform)
    {
        var trans = gameObject.GetComponent<RectTransform>();
        trans.SetParent(parentTransform);
        var vec = trans.anchoredPosition3D;
        vec.z = 0;
        trans.anchoredPosition3D = vec;
        trans.localScale = Vector3.one;

        gameObject.SetActive(false);
    }

    public void RefreshItemData(int index, Protocols.QuestReachItemInfoBody reachInfoBody, Protocols.QuestReachItemTemplateBody templateBody)
    {
        m_TxtDescription.text = index + "." + templateBody.Description; 
        m_TxtReachItemStatus.text = "(" + reachInfoBody.ReachedNum + "/" + templateBody.ReachNum + ")";

        // The row height is the text's preferred height plus 1; for example, 40 gives 41. It is
        // written to both the text rect and the layout element, so GetLayoutHight returns it.
        float layoutHight = m_TxtDescription.preferredHeight + 1; //1 是长字符时候上下需要加的偏差值

        //修改显示文本的高度
        RectTransform rect = m_TxtDescription.GetComponent<RectTransform>();
        Vector2 size = rect.sizeDelta;
        size.y = layoutHight;
        rect.sizeDelta = size;

        //修改layoutElement 高度
        m_QuestConditionItemLayoutElement.preferredHeight = layoutHight;

        gameObject.SetActive(true);


    }
    public float GetLayoutHight()
    {
        return m_QuestConditionItemLayoutElement.preferredHeight;
    }

    /// <summary>
    /// Clears both texts as well as hiding the row, so no old condition text remains when the row
    /// is next shown.
    /// </summary>
    public void HideSelf()
    {
        m_TxtDescription.text = string.Empty;
        m_TxtReachItemStatus.text = string.Empty;
        gameObject.SetActive(false);
    }
    #endregion
}
