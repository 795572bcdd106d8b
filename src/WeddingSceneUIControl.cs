/*
 * Manages the wedding scene overlays: a couple dialog bubble, a MuShi dialog bubble, and a
 * shot-cut flash image. Each handler takes a string; the dialog handlers parse it as a number and
 * show the tip text stored under Wedding_Dialog plus that number. Only one bubble is visible at a
 * time. The flash fades either through a tween started in OnShotCut or through the countdown in
 * Update while m_StartShotCut is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class WeddingSceneUIControl : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_CoupleDialog;

    [SerializeField]
    private Text m_TxtCoupleDialog;

    [SerializeField]
    private GameObject m_MuShiDialog;

    [SerializeField]
    private Text m_TxtMuShiDialog;

    [SerializeField]
    private Image m_ShotCutImg;

    private bool m_StartShotCut;
    private float m_duration;
    private float m_ShotCutTime = 1.5f;

    /// <summary>
    /// All overlays start hidden until a handler shows them.
    /// </summary>
    void Awake()
    {
        m_CoupleDialog.SetActive(false);
        m_MuShiDialog.SetActive(false);
        m_ShotCutImg.gameObject.SetActive(false);
    }

    void Update ()
    {
	    if(m_StartShotCut)
        {
            m_duration -= Time.deltaTime;

            Color curColor = m_ShotCutImg.color;
            // Clamping to 0 makes the last frame write alpha 0 before the image is hidden.
            if(m_duration < 0)
            {
                m_duration = 0;
                m_StartShotCut = false;
                m_ShotCutImg.gameObject.SetActive(false);
            }
            // Alpha falls from 0.5 to 0 over m_ShotCutTime; with 1.5 seconds, 0.75 seconds
            // remaining gives 0.25.
            curColor.a = 0.5f * m_duration / m_ShotCutTime;
            m_ShotCutImg.color = curColor;
        }
	}

    private void OnShotCut(string str)
    {
        //渐隐

        Color curColor = m_ShotCutImg.color;
        // Alpha is forced to full before showing so each shot cut starts opaque; the tween then
        // fades it to 0 over 1 second, and its callback hides the image.
        curColor.a = 1.0f;
        m_ShotCutImg.color = curColor;
        m_ShotCutImg.gameObject.SetActive(true);
        TweenAlpha.Tween(m_ShotCutImg.gameObject, 0, EaseType.Linear, LoopType.None, 1.0f, () => { m_ShotCutImg.gameObject.SetActive(false); });
    }

    private void OnShowCoupleDialog(string str)
    {
        int index = 0;
        // A non-numeric string only logs an error and leaves both bubbles as they were.
        if (int.TryParse(str, out index))
        {
            m_CoupleDialog.SetActive(true);
            m_MuShiDialog.SetActive(false);

            string dialog = GetDiaLog(index);
            m_TxtCoupleDialog.text = dialog;
        }
        else
        {
            GlobalFunc.LogError("dialog index is error : " + str);
        }
    }

    private void OnShowMuShiDialog(string str)
    {
        int index = 0;
        if (int.TryParse(str, out index))
        {
            m_CoupleDialog.SetActive(false);
            m_MuShiDialog.SetActive(true);

            string dialog = GetDiaLog(index);
            m_TxtMuShiDialog.text = dialog;
        }
        else
        {
            GlobalFunc.LogError("dialog index is error : " + str);
        }
    }

    private void OnHideDialog(string str)
    {
        m_CoupleDialog.SetActive(false);
        m_MuShiDialog.SetActive(false);
    }

    /// <summary>
    /// Index 3 reads the tip key Wedding_Dialog3; the index is not range-checked here.
    /// </summary>
    private string GetDiaLog(int index)
    {
        //1 - xx
        return SystemTips.GetTipsContent("Wedding_Dialog" + index);
    }
}
