/*
 * Fills a small player card from a RankContributeInfo with the name, the level text, the sex icon
 * and the dance group line. A null info leaves the card's previous content in place, and an empty
 * group name clears the group text.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class SimpleCardItem : MonoBehaviour {

    [SerializeField] private Text m_NameText;
    [SerializeField] private Text m_LevelText;
	[SerializeField] private Image m_SexImage;
    [SerializeField] private Sprite[] m_SexSprites;
    [SerializeField] private Text m_MyGuildNameText;

    public void InitCardInfo(RankContributeInfo info)
    {
        if(info != null)
        {
            m_NameText.text = info.PlayerName + "    ";
            m_LevelText.text = SystemTips.GetTipsContent("All_Level") + info.Level.ToString();

			// Sprite index 0 is used for ESex.Male and index 1 for any other value, so
			// m_SexSprites needs two entries.
			m_SexImage.sprite = m_SexSprites[info.Sex == ESex.Male ? 0 : 1];
			m_SexImage.SetNativeSize();

            if (info.DanceGrounName != string.Empty)
            {
                m_MyGuildNameText.text = SystemTips.GetTipsContent("DanceGroup") + ":" + info.DanceGrounName;
            }
            else
            {
                m_MyGuildNameText.text = null;
            }
        }
    }
}
