using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The notice shown while the dance group is being dismissed, counting down the seconds left.
/// </summary>
public class DisMissDGNotify : MonoBehaviour
{
    [SerializeField]
    private Text m_LeftTimeText;

    private float m_LeftTime;

    public void InitDismissNotify(int leftTime)
    {
        m_LeftTime = leftTime;
        gameObject.SetActive(leftTime > 0);
        m_LeftTimeText.text = GlobalFunc.GetCountDownTime(leftTime);
    }

    private void Update()
    {
        if (m_LeftTime <= 0)
            return;
        m_LeftTime -= Time.deltaTime;
        m_LeftTimeText.text = GlobalFunc.GetCountDownTime(Mathf.CeilToInt(m_LeftTime));
        if (m_LeftTime <= 0)
            gameObject.SetActive(false);
    }
}
