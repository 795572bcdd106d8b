/*
 * Shows the blessing count and the XinDong speaker count on a wedding icon and plays two kinds of
 * effect. RefreshBlessCount updates the text, shows the add effect when the value grows, and picks
 * which level-up effect object to show. Update counts a one-second timer down and then hides the
 * add effect.
 */
using System;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

// 祝福度图标相关的类
public class BlessIconPrefab : MonoBehaviour
{
    [SerializeField]
    private Text m_BlessCountText;

    /// <summary>心動大喇叭</summary>
    [SerializeField]
    private Text m_XinDongSpeakerCountText;
    [SerializeField]
    private GameObject[] m_BlessLevelUpEffect;
    [SerializeField]
    private GameObject m_AddBlessEffect;

    /// <summary>
    /// Set by every RefreshBlessCount call, not only when the value grows, so Update hides the add
    /// effect one second after any refresh.
    /// </summary>
    private bool m_IsBlessChanged;
    private int m_blessLevel;
    private float m_ContinueTime;

    void Update()
    {
        if (m_IsBlessChanged)
        {
            m_ContinueTime -= Time.deltaTime;
            if (m_ContinueTime <= 0)
            {
                m_AddBlessEffect.SetActive(false);
                m_IsBlessChanged = false;
            }
        }
    }


    public void RefreshBlessCount(Int32 blessValue, Int32 blessLevel)
    {
        m_BlessCountText.text = blessValue.ToString();
        m_IsBlessChanged = true;
        m_blessLevel = blessLevel;
        m_ContinueTime = 1;     //播放持续的时间

        //祝福度增加
        if (blessValue > WeddingRoomLogic.Instance.m_BlessValue)
        {
            // The new value is compared with the value WeddingRoomLogic holds, so the effect shows
            // only when the incoming value is larger.
            m_AddBlessEffect.SetActive(true);
        }

        //播放气泡升级效果
        if (m_blessLevel != 0)
        {
            OnPlayBlessLevelUpEffect(m_blessLevel);
        }
    }

    public void RefreshXinDongSpeakerCount(int count)
    {
        m_XinDongSpeakerCountText.text = count.ToString();
    }

    /// <summary>
    /// 播放气泡升级的效果
    /// </summary>
    /// <param name="level"></param>
    private void OnPlayBlessLevelUpEffect(int level)
    {
        // While the wedding start window is open, the level-up objects are left as they are.
        if (UIManager.uimanager.IsUIShowing(EWndID.UI_WeddingStart))
        {
            return;
        }

        // A level from 1 to the array length turns on element level-1 and turns off all the
        // others. A higher level only turns on the last element and leaves the rest unchanged.
        // With three elements, level 2 shows element 1 and hides 0 and 2, while level 5 shows only
        // element 2.
        if (level >= m_BlessLevelUpEffect.Length)  //m_BlessLevelUpEffect[0] :1个气泡  一次类推
        {
            if (m_BlessLevelUpEffect[m_BlessLevelUpEffect.Length - 1].activeSelf == false)
            {
                m_BlessLevelUpEffect[m_BlessLevelUpEffect.Length - 1].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < m_BlessLevelUpEffect.Length; ++i)
            {
                if (i + 1 == level)
                {
                    if (m_BlessLevelUpEffect[i].activeSelf == false)
                    {
                        m_BlessLevelUpEffect[i].SetActive(true);
                    }
                }
                else
                {
                    m_BlessLevelUpEffect[i].SetActive(false);
                }
            }
        }
    }
}
