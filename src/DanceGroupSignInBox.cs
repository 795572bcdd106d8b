using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A page of the dance group's sign-in list: each row names a member and whether they signed in
/// today; the page buttons ask the server for the next or previous page, the sign-in button signs
/// the player in for the day.
/// </summary>
public class DanceGroupSignInBox : MonoBehaviour
{
    [SerializeField]
    private Text[] m_NameTexts;
    [SerializeField]
    private GameObject[] m_SignedMarks;
    [SerializeField]
    private Text m_PageText;
    [SerializeField]
    private Text m_CountText;

    private int m_CurrentPage = 1;
    private int m_TotalPage = 1;

    public int CurrentPage
    {
        get { return m_CurrentPage; }
    }

    public void SetPagination(GetDGActivitySignInInfoRsp info)
    {
        m_CurrentPage = Mathf.Max(1, info.PageIndex);
        m_TotalPage = Mathf.Max(1, info.TotalPageCount);
        m_PageText.text = m_CurrentPage + "/" + m_TotalPage;
        m_CountText.text = info.SignedInMemberCount + "/" + info.TotalMemberCount;
        for (int i = 0; i < m_NameTexts.Length; ++i)
        {
            bool show = i < info.SignInMemberSet.Count;
            m_NameTexts[i].gameObject.SetActive(show);
            m_SignedMarks[i].SetActive(show && info.SignInMemberSet[i].IsSignedIn);
            if (show)
                m_NameTexts[i].text = info.SignInMemberSet[i].MemberInfo.name;
        }
    }

    public void OnClickNextPage()
    {
        if (m_CurrentPage < m_TotalPage)
            RequestPage(m_CurrentPage + 1);
    }

    public void OnClickPrePage()
    {
        if (m_CurrentPage > 1)
            RequestPage(m_CurrentPage - 1);
    }

    public void OnClickSignIn()
    {
        SignInDGActivityReq req = new SignInDGActivityReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        ClientNet.SendMessage(req);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    private void RequestPage(int page)
    {
        GetDGActivitySignInInfoReq req = new GetDGActivitySignInInfoReq();
        req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        req.PageIndex = page;
        ClientNet.SendMessage(req);
    }
}
