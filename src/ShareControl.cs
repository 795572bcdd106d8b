/*
 * Shared share panel that switches between a photo share view and a text share view. It lives
 * across scene loads and starts hidden. ShowUI picks the view from the EShareType passed in, or
 * keeps the last one when that is null. Free puts the panel back under a parent, releases the
 * photo loader and hides the panel. HideUI goes through Free.
 */
using UnityEngine;
using StaticData;

public class ShareControl : MonoBehaviour
{
    [SerializeField]
    public SharePhotoControl m_SharePhotoCtrl;

    [SerializeField]
    public ShareTextControl m_ShareTextCtrl;
    [SerializeField]
    private GameObject m_CloseBtn;
    /// <summary>
    /// Last view shown. A ShowUI call with null uiData reuses it.
    /// </summary>
    EShareType m_CurShareType;

    Transform m_Transform;
    RectTransform m_RectTransform;
    Transform m_PreParent;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        this.m_Transform = this.transform;
        this.m_RectTransform = GetComponent<RectTransform>();
        this.gameObject.SetActive(false);
    }

    public void Free()
    {
        var rootTran = CommonUI.Instance.GetTransform();
        // Only a panel moved away from the CommonUI root is reparented. It goes back to its
        // previous parent if that parent is still active, otherwise to the root. Its rect is then
        // reset to zero offsets, zero size delta and unit scale.
        if (m_Transform.parent != rootTran)
        {
            if (m_PreParent != null && m_PreParent.gameObject.activeSelf)
            {
                m_Transform.SetParent(m_PreParent);
            }
            else
            {
                m_Transform.SetParent(rootTran);
            }
            m_RectTransform.anchoredPosition3D = Vector3.zero;
            m_RectTransform.sizeDelta = Vector2.zero;
            m_Transform.localScale = Vector3.one;
        }

            m_SharePhotoCtrl.Free();
            // After every Free the remembered parent becomes the root.
            m_PreParent = rootTran;
            this.gameObject.SetActive(false);    
        
    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);
        Free();
    }

    public void OnHandlePlayerShareNtf(ShareStaticData data)
    {
        // A notice without data is ignored. Otherwise the text view is filled and shown.
        if (data != null)
        {
            m_ShareTextCtrl.InitTextContent(data.ShowText, data.RewardResource);
            ShowUI(null, EShareType.ShareText, true);
        }
    }

    public void ShowUI(Transform parentTran, object uiData, bool top)
    {
        if (uiData != null)
        {
            m_CurShareType = (EShareType)uiData;
        }

        if (m_CurShareType == EShareType.SharePhoto)
        {
            m_SharePhotoCtrl.gameObject.SetActive(true);
            // The panel may still be inactive here, and Unity cannot start a coroutine on an
            // inactive object. The photo load therefore runs on GameMain.maingame.
            GameMain.maingame.StartCoroutine(m_SharePhotoCtrl.InitPhotoShot(m_Transform.parent));
            m_ShareTextCtrl.gameObject.SetActive(false);
        }
        else if (m_CurShareType == EShareType.ShareText)
        {
            m_SharePhotoCtrl.gameObject.SetActive(false);
            m_ShareTextCtrl.gameObject.SetActive(true);
        }
        this.gameObject.SetActive(true);
    }
}
