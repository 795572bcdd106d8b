/*
 * Displays one reward chest on the daily activity track: its point threshold, a closed or opened
 * sprite picked by its position, and a light and rocking motion while it can be claimed. Init must
 * run before Refresh, because Refresh indexes the sprite arrays with the position index stored by
 * Init. A click reports the stored target id back through the callback given to Init.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyActivityChestItem : MonoBehaviour
{
    #region UI

    /// <summary>
    /// Indexed by m_PositionIndex, which the window sets to 0, 1 or 2, so this array and
    /// OpenedSprite each need at least three entries.
    /// </summary>
    [SerializeField] private Sprite[] ChestSprite;
    [SerializeField] private Sprite[] OpenedSprite;
    [SerializeField] private Image m_ChestImage;
    [SerializeField] private Text m_StageText;
    [SerializeField] private Image m_Light;
    [SerializeField] private GameObject m_ChestButton;

    #endregion

    #region Variable

    private int m_TargetId;
    private int m_PositionIndex;
    private Action<int> m_ClickAction;
    public AnimationCurve curve; // 动画曲线
    private Coroutine m_Shake;

    public float offset = 20; // 角度范围
    public float time = 0.5f; // 单次震动时间
    public float interval = 0.4f; // 震动间隔时间

    #endregion

    public void Init(int activityPoints, int targetId, int positionIndex, Action<int> action)
    {
        m_StageText.text = activityPoints.ToString();
        m_TargetId = targetId;
        m_PositionIndex = positionIndex;
        m_ClickAction = action;
    }

    /// <summary>
    /// Status 0 shows the closed chest, and status 1 adds the light and the shake. Any other value
    /// shows the opened sprite, but only status 2 disables the button.
    /// </summary>
    public void Refresh(int status)
    {
        if (0 == status)
        {
            m_ChestImage.sprite = ChestSprite[m_PositionIndex];
            m_Light.gameObject.SetActive(false);
            StopShake();
        }
        else if (1 == status)
        {
            m_ChestImage.sprite = ChestSprite[m_PositionIndex];
            m_Light.gameObject.SetActive(true);
            StartShake();
        }
        else
        {
            m_ChestImage.sprite = OpenedSprite[m_PositionIndex];
            m_Light.gameObject.SetActive(false);
            StopShake();
        }

        // disable button when complete            
        m_ChestButton.GetComponent<Button>().enabled = !(2 == status);
    }

    public void OnClickChest()
    {
        if (m_ClickAction != null)
            m_ClickAction(m_TargetId);
    }

    #region Shake

    /// <summary>
    /// Stops any running shake first, so repeated Refresh(1) calls never stack two rotating
    /// coroutines.
    /// </summary>
    void StartShake()
    {
        if (null != m_Shake)
        {
            StopCoroutine(m_Shake);
            m_Shake = null;
        }
        m_Shake = StartCoroutine(Shake_Routine());
    }

    void StopShake()
    {
        if (null != m_Shake)
        {
            StopCoroutine(m_Shake);
            m_Shake = null;
        }
        // Resets the tilt so a chest stopped mid-swing does not stay rotated.
        m_ChestButton.transform.localRotation = Quaternion.identity;
    }

    IEnumerator Shake_Routine()
    {
        while (true)
        {
            float i = 0;
            // With time 0.5 the rate is 2, so i reaches 1 after about half a second. With offset
            // 20, curve values of 0 and 1 tilt the button by -10 and +10 degrees.
            float rate = 1 / time;
            while (i < 1)
            {
                i += Time.deltaTime * rate;
                m_ChestButton.transform.localRotation = Quaternion.Euler(0, 0, (curve.Evaluate(i) - 0.5f) * offset);
                yield return null;
            }
            // Waits time plus interval after each swing, so with the defaults one cycle lasts
            // about 0.5 + 0.9 seconds.
            yield return new WaitForSeconds(time + interval);
        }
    }
    #endregion
}
