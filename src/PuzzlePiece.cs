/*
 * Shows one scratch card that reports clicks by its index and can play an accelerating wipe-out.
 * Init sets the index and callback and fills the icon fully. Erase starts the per-frame wipe in
 * Update, which hides the card when the fill reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzlePiece : MonoBehaviour
{
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private float m_Speed;

    private int m_Id;
    private System.Action<int> m_ClickAction;

    private bool m_Start;

    public void Init(int id, System.Action<int> act)
    {
        m_Id = id;
        m_ClickAction = act;
        m_Icon.fillAmount = 1;
    }

    public void Click()
    {
        if (null != m_ClickAction)
        {
            m_ClickAction(m_Id);
        }
    }

    public void Erase()
    {
        m_Start = true;
    }

    private void Update()
    {
        if (m_Start)
        {
            // The fill drops by m_Speed each frame and the speed grows by 0.003 each frame, so the
            // wipe speeds up until the fill is at or below 0.
            m_Icon.fillAmount -= m_Speed;
            m_Speed += 0.003f;
            if (m_Icon.fillAmount <= 0)
            {
                Finish();
            }
        }
    }

    private void Finish()
    {
        m_Start = false;
        gameObject.SetActive(false);
    }
}
