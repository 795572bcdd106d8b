/*
 * Lists medal configs in a popup. It reuses the existing child rows under m_ItemParent and
 * instantiates more from the prefab when there are more configs than children. The row for the
 * array's last config is shown without a separator line, and clicking the background hides the
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

public class MedalInfoView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_MedalInfoItemPrefab;
    [SerializeField]
    private Transform m_ItemParent;

    public void ShowItems(StaticData.MedalConf[] datas)
    {
        // Expects at least one config. Below, each config is compared with this last one by
        // reference to find the row that drops its separator.
        StaticData.MedalConf curMedalConf = datas[datas.Length - 1];
        int childCount = this.m_ItemParent.childCount;
        int index;
        // All children are hidden first, so any children beyond the config count stay hidden.
        for (index = 0; index < childCount ; index++ )
        {
            this.m_ItemParent.GetChild(index).gameObject.SetActive(false);
        }

        GameObject obj;
        int conLength = datas.Length;
        if (conLength <= childCount)
        {
            for (int i = 0; i < conLength; i++ )
            {
                obj = this.m_ItemParent.GetChild(i).gameObject;
                obj.SetActive(true);
                obj.GetComponent<MedalInfoItem>().Show(datas[i], datas[i] == curMedalConf);
            }            
        }
        else
        {
            for(int i = 0; i < childCount; i++)
            {
                obj = this.m_ItemParent.GetChild(i).gameObject;
                obj.SetActive(true);
                obj.GetComponent<MedalInfoItem>().Show(datas[i], datas[i] == curMedalConf);
            }
            for(int i = childCount; i < conLength; i ++)
            {
                // New rows are parented to m_ItemParent, then get their local scale reset to one
                // and their local position reset to zero.
                obj = GameObject.Instantiate(this.m_MedalInfoItemPrefab);
                obj.transform.SetParent(this.m_ItemParent);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                obj.GetComponent<MedalInfoItem>().Show(datas[i], datas[i] == curMedalConf);
            }
        }
        this.gameObject.SetActive(true);
    }

    public void OnClickBackgroud()
    {
        this.gameObject.SetActive(false);
    }
}
