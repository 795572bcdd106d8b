/*
 * Draws a progress bar by setting the width of a mask over the bar to the filled share of its full
 * width. The first call that passes a list of thresholds also places phase markers at each
 * threshold's share of the maximum. Later calls only update the filled width.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 自定义进度条
/// </summary>
public class MyProgress : MonoBehaviour
{
    [SerializeField]
    GameObject[] m_PhaseObjs;                  //阶段对象集

    [SerializeField]
    RectTransform m_Progress;                 //进度条

    [SerializeField]
    Mask m_Mask;                              //遮罩

    bool m_IsInit;                            //是否初始化
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="curQuantity">在前景范围的数量</param>
    /// <param name="maxQuantity">前景最大值</param>
    /// <param name="resourceList">阶段数量集</param>
    public void Init(int curQuantity, int maxQuantity, List<int> resourceList = null)
    {
        // The threshold list is sorted ascending in place, so the caller's list is reordered. The
        // filled amount is clamped to maxQuantity before the rate is computed.
        if (resourceList != null)
        {
            //排序
            resourceList.Sort((int a1, int a2) => { return a1 > a2 ? 1 : -1; });
        }

        //前景在背景显示的范围
        curQuantity = Mathf.Min(curQuantity, maxQuantity);

        // Markers are placed only once per component: m_IsInit blocks repositioning on later
        // calls, even if their threshold lists differ.
        if (!m_IsInit && resourceList != null && m_PhaseObjs != null)
        {
            // 阶段比例计算
            int n = 0;
            // Zero thresholds are skipped without using up a marker. n counts the non-zero ones,
            // and thresholds beyond the number of markers are ignored.
            for (int i = 0; i < resourceList.Count; i++)
            {
                //0则不设置
                if(resourceList[i] == 0)
                {
                    continue;
                }
                if (n < m_PhaseObjs.Length)
                {
                    // A marker's anchor x is its threshold's share of the maximum; for example, 30
                    // of 100 anchors it at 0.3 across the bar.
                    float phase = resourceList[i] * 1.0f / maxQuantity;
                    m_PhaseObjs[n].GetComponent<RectTransform>().anchorMin = new Vector2(phase, 0.5f);
                    m_PhaseObjs[n].GetComponent<RectTransform>().anchorMax = new Vector2(phase, 0.5f);
                    Vector2 temp = m_PhaseObjs[n].GetComponent<RectTransform>().anchoredPosition;
                    temp.x = 0;
                    m_PhaseObjs[n].GetComponent<RectTransform>().anchoredPosition = temp;
                }
                ++n;
            }
            m_IsInit = true;
        }

        // 进度比例
        float rate;
        // A maximum of 0 or less gives an empty bar. Otherwise, for example, 50 of 200 fills a
        // quarter of m_Progress's width.
        if (maxQuantity <= 0)
        {
            rate = 0;
        }
        else
        {
            rate = curQuantity * 1.0f / maxQuantity ;
        }
        float width = rate * m_Progress.sizeDelta.x;
        RectTransform maskRect = m_Mask.gameObject.GetComponent<RectTransform>();
        maskRect.sizeDelta = new Vector2(width, maskRect.sizeDelta.y);
    }
}
