/*
 * Fills a UI row for two waiting-room players looked up by id, showing each one's name and small
 * sex icon, plus a score drawn by an art-text group. Init sets the two sides, UpdateScore sets the
 * number separately, and SetVisible shows or hides the whole row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrueLoveMarkItem : MonoBehaviour
{
    [SerializeField]
    private Text                    m_LeftName  ;           //姓名


    [SerializeField]
    private Text m_RightName;           //姓名


    [SerializeField]
    private Image                   m_LeftSexImg ;           //性别

    [SerializeField]
    private Image                   m_RightSexImg;           //性别

    [SerializeField]
    private GBArtTextGroup          m_AngelText;        //数字（天使印记分值）


    /// <summary>
    /// Reads activeSelf, so this reports the row's own flag even when a parent is hidden.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }


    /// <summary>
    /// If an id is not found, that side keeps its previous name and sprite.
    /// </summary>
    public void Init(ulong leftId, ulong rightId)
    {
        WaitRoomPlayerInfo info = WaitRoomLogic.waitRoomlogic.GetPlayerById(leftId);
        if(info!=null)
        {
            GamePlayer player = info.PlayerBody;
            PlayerAttrData p = player.PlayerAttr.AttrData;
            m_LeftName.text = p.Name;
            m_LeftSexImg.sprite = CommonUI.Instance.GetSexSmallSprite(p.Sex);

        }

        info = WaitRoomLogic.waitRoomlogic.GetPlayerById(rightId);
        if (info != null)
        {
            GamePlayer player = info.PlayerBody;
            PlayerAttrData p = player.PlayerAttr.AttrData;
            m_RightName.text = p.Name;
            m_RightSexImg.sprite = CommonUI.Instance.GetSexSmallSprite(p.Sex);

        }


    }

    public void UpdateScore(int score)
    {
        m_AngelText.Init(score);
    }
}
