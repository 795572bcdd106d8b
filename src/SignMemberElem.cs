/*
 * One row of the dance group sign-in list. InitMemberElem stores the member body and fills in
 * name, level, VIP badge, sex icon, face, status and job. It shows an offline marker when the
 * member is not online and a sign logo when the member has signed in. The player's own row gets
 * the self background and the blue name outline. OnDisable releases the face image.
 */
using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class SignMemberElem : MonoBehaviour
{
    [SerializeField]
    FaceItem m_FaceItem = null;

    [SerializeField]
    Text m_MemberName = null;

    [SerializeField]
    Text m_MemberLevel = null;

    [SerializeField]
    Text m_StatusName = null;

    [SerializeField]
    Text m_JobName = null;

    [SerializeField]
    Image m_MemberVip = null;

    [SerializeField]
    Image m_Sex = null;

    [SerializeField]
    Image m_isOnline = null;

    [SerializeField]
    Sprite m_SelfSprite = null;

    [SerializeField]
    Sprite m_OtherAprite = null;

    [SerializeField]
    Color m_PinkColor = new Color();

    [SerializeField]
    Color m_BuleColor = new Color();

    [SerializeField]
    GameObject m_SignLogo;

    public DGActivitySignInMemberBody MemberInfo
    {
        get;
        set;
    }

    public void InitMemberElem(DGActivitySignInMemberBody memberInfo)
    {

        // The other-member look is set first and then overridden for the player. A reused row that
        // showed the player before then returns to the normal look.
        this.GetComponent<Image>().sprite = m_OtherAprite;
        m_MemberName.GetComponent<Outline>().effectColor = m_PinkColor;

        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == memberInfo.MemberInfo.id)
        {
            this.GetComponent<Image>().sprite = m_SelfSprite;
            m_MemberName.GetComponent<Outline>().effectColor = m_BuleColor;
        }

        MemberInfo = memberInfo;
        m_MemberName.text = memberInfo.MemberInfo.name;
        m_MemberLevel.text = SystemTips.GetTipsContent("All_Level") + memberInfo.MemberInfo.level.ToString();
        // The VIP sprite and size are set even for non-VIP members, and the next line hides the
        // badge for them.
        m_MemberVip.sprite = CommonUI.Instance.GetVipSmallSprite(memberInfo.MemberInfo.isVIP, memberInfo.MemberInfo.vipLevel);
        m_MemberVip.SetNativeSize();
        m_MemberVip.gameObject.SetActive(memberInfo.MemberInfo.isVIP);
        m_Sex.sprite = CommonUI.Instance.GetSexSmallSprite(memberInfo.MemberInfo.isMale ? ESex.Male : ESex.Female);
        m_Sex.SetNativeSize();
        // The face and the sex icon both come from isMale, so the two always match.
        m_FaceItem.InitImageItem(memberInfo.MemberInfo.id, memberInfo.MemberInfo.isMale ? ESex.Male : ESex.Female, memberInfo.MemberInfo.headIcon, memberInfo.MemberInfo.headFrameID);
        m_StatusName.text = memberInfo.MemberInfo.statusName;
        m_JobName.text = MyDanceGroupData.s_MyDanceGroupData.GetDGJobName(memberInfo.MemberInfo.job);

        // The marker here is shown for offline members and hidden for online ones.
        if (!memberInfo.MemberInfo.isOnline)
        {
            m_isOnline.gameObject.SetActive(true);
        }
        else
        {
            m_isOnline.gameObject.SetActive(false);
        }

        if (memberInfo.IsSignedIn)
        {
            m_SignLogo.SetActive(true);
        }
        else
        {
            m_SignLogo.SetActive(false) ;
        }
    }

    void OnDisable()
    {
        m_FaceItem.RelaseImage();
    }
}
