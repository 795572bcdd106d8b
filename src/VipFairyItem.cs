/*
 * One fairy slot in the VIP fairy panel, with a fixed fairy type and a toggle that VipFairyControl
 * selects. Its button stays non-interactable, so the disabled colour is what shows: white when lit
 * or owned, grey otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class VipFairyItem : MonoBehaviour
{
    [SerializeField]
    private Text          m_HasOpenTxt;
    [SerializeField]
    private Image         m_VipImg;
    [SerializeField]
    private Toggle        m_Toggle;
    [SerializeField]
    private Button        m_Button;
    [SerializeField]
    private EVipSpecialFairy m_VipFairyType;

    private VipFairyControl m_VipFairyControl;

    public Toggle Toggle
    {
        get
        {
            return m_Toggle;
        }
    }

    public EVipSpecialFairy VipFairyType
    {
        get
        {
            return m_VipFairyType;
        }
    }

    /// <summary>
    /// Finds a VipFairyControl in the scene at start and logs an error if there is none.
    /// </summary>
    void Start()
    {
        m_VipFairyControl = GameObject.FindObjectOfType<VipFairyControl>();
        if (m_VipFairyControl == null)
        {
            GlobalFunc.LogError("VipFairyItem can not find VipFairyControl.");
        }
    }

    /// <summary>
    /// Resets the scale left by the selection tween. When VIP data exists for the player's level,
    /// VipElfOn of 0 shows the not-open text and image. Owned fairies, those in VipFairyDic, get
    /// the white disabled colour and the rest grey.
    /// </summary>
    public void RefreshUI()
    {
        transform.localScale = Vector3.one;
        StaticData.VIPStaticData vipSD = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.VIPStaticData>(GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel);
        if (vipSD!=null)
        {
            m_Button.interactable = false;
            if (vipSD.VipElfOn == 0)
            {
                m_HasOpenTxt.gameObject.SetActive(true);
                m_VipImg.gameObject.SetActive(true);
            }
            else
            {
                m_HasOpenTxt.gameObject.SetActive(false);
                m_VipImg.gameObject.SetActive(false);
            }

            if (VipLogic.Instance.VipFairyDic.ContainsKey(m_VipFairyType))
            {
                ColorBlock block = m_Button.colors; 
                block.disabledColor = new Color32(255, 255, 255, 255);
                m_Button.colors = block;
            }
            else
            {
                ColorBlock block = m_Button.colors;
                block.disabledColor = new Color32(122, 122, 122, 255);
                m_Button.colors = block;
            }
        }
    }

    /// <summary>
    /// Highlights this slot only when its type matches the chosen one, so calling it on every slot
    /// lights exactly the slots of that type.
    /// </summary>
    public void Light(EVipSpecialFairy type)
    {
        if (m_VipFairyType == type)
        {
            ColorBlock block = m_Button.colors;
            block.disabledColor = new Color32(255, 255, 255, 255);
            m_Button.colors = block;
        }
        else
        {
            ColorBlock block = m_Button.colors;
            block.disabledColor = new Color32(122, 122, 122, 255);
            m_Button.colors = block;
        }
    }

}
