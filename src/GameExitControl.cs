/*
 * Shows a modal prompt with either a single confirm button or a yes/no pair, and stores the
 * callbacks for those buttons. Each click handler runs its callback, clears every stored callback
 * and hides the box.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameExitControl : MonoBehaviour
{
    public delegate void GameExitCB();
    [SerializeField]
    private GameObject m_YesBtns;
    [SerializeField]
    private GameObject m_YesNoBtns;
    [SerializeField]
    private Text m_TipsLabel;

    public GameExitCB m_YesCB;
    public GameExitCB m_NoCB;
    public GameExitCB m_CancelCB;

    public GameExitControl() { }
    //显示“是/否”的弹出框
    public void ShowYesNoBox(string strTip, GameExitCB yesCallback, GameExitCB noCallback)
    {
        // Clearing first drops the callbacks of any prompt that was still open, so they never run.
        HandleTipsCB();
        gameObject.SetActive(true);
        m_YesNoBtns.SetActive(true);
        m_YesBtns.SetActive(false);
        m_TipsLabel.text = strTip;

        m_YesCB = yesCallback;
        m_NoCB = noCallback;
    }

    //显示“确定”的弹出框
    public void ShowYesBox(string strTip, GameExitCB yesCallback)
    {
        HandleTipsCB();
        gameObject.SetActive(true);
        m_YesBtns.SetActive(true);
        m_YesNoBtns.SetActive(false);
        m_TipsLabel.text = strTip;

        m_YesCB = yesCallback;
        // The cancel path runs the same callback as the confirm button.
        m_CancelCB = yesCallback;
    }

    void Awake()
    {
        // The box is kept across scene loads and starts hidden until a Show method is called.
        DontDestroyOnLoad(this);
        gameObject.SetActive(false);
    }

    private void OnCancelClickEvent()
    {
        // The callback runs before the fields are cleared and the box is hidden.
        if (m_CancelCB != null)
            m_CancelCB();
        HandleTipsCB();
        gameObject.SetActive(false);
    }

    public void OnYesClickEvent()
    {
        if (m_YesCB != null)
            m_YesCB();
        HandleTipsCB();
        gameObject.SetActive(false);
    }
    public void OnSureClickEvent()
    {
        if (m_YesCB != null)
            m_YesCB();
        HandleTipsCB();
        gameObject.SetActive(false);
    }

    public void OnNoClickEvent()
    {
        if (m_NoCB != null)
            m_NoCB();
        HandleTipsCB();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 清空掉执行过的回调函数
    /// </summary>
    void HandleTipsCB()
    {
        m_YesCB = null;
        m_NoCB = null;
        m_CancelCB = null;
    }
}
