/*
 * Shows the popup with the result of one guild battle challenge, filled from a
 * DanceGroupWarChallengeResultNtf. ShowView picks a win or lose layout. A win lights the earned
 * stars, shows the reward and guild star counts, and makes the panel taller when a stage was
 * occupied. A loss shows the lose text instead. Both cases then fill in the main player's name,
 * face and remaining challenge times, show the view and move it to the front. The confirm button
 * only hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class GBChallengeResultView : MonoBehaviour
{
    [SerializeField]
    Transform m_Panel;
    [SerializeField]
    Transform m_Content;
    [SerializeField]
    Text m_PlayerNameTxt;
    [SerializeField]
    FaceItem m_FaceItem;
    [SerializeField]
    GameObject m_WinGroup;
    [SerializeField]
    Image m_WinLogo;
    [SerializeField]
    Sprite[] m_WinSpriteArr;
    [SerializeField]
    GameObject[] m_RatingStars;
    [SerializeField]
    Text m_RewardTxt;
    [SerializeField]
    Text m_CurrentTxt;
    [SerializeField]
    Text m_OccupyLabel;
    [SerializeField]
    Text m_LoseLabel;
    [SerializeField]
    Text m_ChallengeTimesTxt;

    public void ShowView(DanceGroupWarChallengeResultNtf ntf)
    {
        if (ntf.winOrLose)//Win
        {
            // Stars whose index is below starCount are shown and the rest are hidden. For example,
            // starCount 2 with three stars shows the first two. Any count at or above the array
            // length shows them all.
            for (int index = 0; index < m_RatingStars.Length; index++)
            {
                m_RatingStars[index].SetActive(index < ntf.starCount);
            }
            m_RewardTxt.text = "x" + ntf.starCount;
            m_CurrentTxt.text = "x" + ntf.guildStarCount;

            m_WinGroup.SetActive(true);
            m_LoseLabel.gameObject.SetActive(false);
            // m_WinSpriteArr needs at least two sprites: index 0 is the win logo and index 1 the
            // lose logo.
            m_WinLogo.sprite = m_WinSpriteArr[0];
            if (ntf.isOccupy)
            {
                // The occupy layout is 30 units taller in the panel (344 vs 314) and 40 taller in
                // the content (238 vs 198) than the plain layout, which leaves room for the occupy
                // label.
                m_Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 344f);
                m_Content.GetComponent<RectTransform>().sizeDelta = new Vector2(406f, 238f);
                m_OccupyLabel.gameObject.SetActive(true);
                m_OccupyLabel.text = SystemTips.GetTipsContent("GuildBattle_OccupyStage");
            }
            else
            {
                m_Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 314f);
                m_Content.GetComponent<RectTransform>().sizeDelta = new Vector2(406f, 198f);
                m_OccupyLabel.gameObject.SetActive(false);
            }

        }
        else//Lose
        {
            m_WinGroup.SetActive(false);
            m_LoseLabel.gameObject.SetActive(true);
            m_LoseLabel.text = SystemTips.GetTipsContent("GuildBattle_ChallengeLose");
            m_Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 314f);
            m_Content.GetComponent<RectTransform>().sizeDelta = new Vector2(406f, 198f);
            m_OccupyLabel.gameObject.SetActive(false);
            m_WinLogo.sprite = m_WinSpriteArr[1];
        }
        m_PlayerNameTxt.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Name;
        m_FaceItem.InitImageItem(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex, GamePlayer.MainPlayer.PlayerAttr.AttrData.Avatar, GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID);
        m_ChallengeTimesTxt.text = SystemTips.GetTipsContent("GuildBattle_ChallengeTimes", GuildBattleLogic.Instance.LeftChallengeTimes.ToString(), GuildBattleLogic.Instance.TotalChallengeTimes.ToString());
        // This runs after either branch has set the sprite, so the logo takes the size of
        // whichever sprite was chosen.
        m_WinLogo.SetNativeSize();
        SetViewVisible(true);
        // Moving it to last sibling draws the popup in front of the other children of its parent.
        gameObject.transform.SetAsLastSibling();    
    }

    public void HideView()
    {
        SetViewVisible(false);
    }

    public void OnConfirmBtnClick()
    {
        HideView();
    }
    void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
