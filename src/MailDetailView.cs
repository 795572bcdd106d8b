/*
 * Shows one mail's title, body and attachment cells, plus a button to draw its attachments.
 * ShowView(null) hides the view. With data, ShowView joins game items and resources, keeps at most
 * five, and binds them to pooled MailAttachItem cells. Cells left over are hidden. The draw button
 * sends a DrawMailAttacherReq for CurrentMailId, and MailControl calls DrawAttachers when the
 * response arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

public class MailDetailView : MonoBehaviour {

    [SerializeField]
    private GameObject m_AttacherParent;

    [SerializeField]
    private GameObject m_AttachItemPreb;

    [SerializeField]
    private Text m_ContentText;

    [SerializeField]
    private GameObject m_DrawBtnObj;

    [SerializeField]
    private Text m_TitleText;

    /// <summary>
    /// Pool of cells that only grows; entries past the current attachment count are hidden rather
    /// than destroyed.
    /// </summary>
    private readonly List<MailAttachItem> m_AttacherList = new List<MailAttachItem> ();

    /// <summary>
    /// Set by ShowView when a mail is shown; hiding the view leaves the last id in place.
    /// </summary>
    public long CurrentMailId { get; private set; }

    public void ShowView (MailItemBody mailItemData = null) {
        if (mailItemData == null) {
            SetViewVisible (false);
        } else {
            CurrentMailId = mailItemData.mailItemId;
            m_TitleText.text = mailItemData.title;
            m_ContentText.text = mailItemData.contents;
            // Game items come before resources, so with 4 items and 3 resources the cap of 5 keeps
            // the 4 items and the first resource.
            List<ProtoBody> allAttachers = new List<ProtoBody> ();
            if (mailItemData.attacher != null) {
                if (mailItemData.attacher.gameItems != null) {
                    allAttachers.AddRange (mailItemData.attacher.gameItems);
                }
                if (mailItemData.attacher.resources != null) {
                    allAttachers.AddRange (mailItemData.attacher.resources);
                }
                if (allAttachers.Count > 5) {
                    allAttachers = allAttachers.GetRange (0, 5);
                }
            }
            CreateOrReuseAttacherElem (allAttachers, mailItemData.isAttachDrawn);
            // Called after creation, so the pool size already covers every shown attachment; e.g.
            // pool 5 and 2 attachments hides cells 2 to 4.
            HideUselessAttacherElem (m_AttacherList.Count, allAttachers.Count);
            // The button appears only for a mail whose attachments are undrawn and that has at
            // least one attachment.
            m_DrawBtnObj.SetActive (!mailItemData.isAttachDrawn && allAttachers.Count != 0);
            SetViewVisible (true);
        }
    }

    public void OnDrawBtnClick () {
        DrawMailAttacherReq req = new DrawMailAttacherReq ();
        req.mailItemIdList = new List<long> {
            CurrentMailId
        };
        ClientNet.SendMessage (req);
    }

    public void DrawAttachers () {
        // Marks every pooled cell, hidden ones included.
        for (int i = 0; i < m_AttacherList.Count; i++) {
            m_AttacherList[i].SetItemDrawn ();
        }
        m_DrawBtnObj.SetActive (false);
    }

    private void SetViewVisible (bool visible) {
        gameObject.SetActive (visible);
    }

    /// <summary>
    /// Cell i reuses pooled cell i when one exists; otherwise a new one is made from the prefab
    /// under m_AttacherParent at unit scale and zero position.
    /// </summary>
    private void CreateOrReuseAttacherElem (List<ProtoBody> attacherDataList, bool isDrawn) {
        int attacherCount = m_AttacherList.Count;
        for (int i = 0; i < attacherDataList.Count; i++) {
            MailAttachItem mailAttachItem;
            if (i < attacherCount) {
                mailAttachItem = m_AttacherList[i];
            } else {
                GameObject attacherObj = Instantiate(m_AttachItemPreb);
                attacherObj.transform.SetParent (m_AttacherParent.transform);
                attacherObj.transform.localScale = Vector3.one;
                attacherObj.transform.localPosition = Vector3.zero;
                mailAttachItem = attacherObj.GetComponent<MailAttachItem> ();
                m_AttacherList.Add (mailAttachItem);
            }

            if (mailAttachItem != null) {
                mailAttachItem.name = "AttacherElement" + i;
                CommonItemInfo itemInfo = new CommonItemInfo ();
                ProtoBody attacherData = attacherDataList[i];
                // Types are compared exactly; a body of any other type leaves itemInfo with its
                // default values.
                if (attacherData.GetType () == typeof (MailAttacherResourceBody)) {
                    MailAttacherResourceBody attacherResource = (MailAttacherResourceBody) attacherData;
                    // If the resource type has no SpecialItemResStaticData entry, ItemId and Count
                    // stay at their defaults.
                    SpecialItemResStaticData staticData = GlobalFunc.GetStaticDataById<SpecialItemResStaticData> (attacherResource.type);
                    if (staticData != null) {
                        itemInfo.ItemId = staticData.Id;
                        itemInfo.Count = attacherResource.amount;
                    }
                } else if (attacherData.GetType () == typeof (MailAttacherGameItemBody)) {
                    MailAttacherGameItemBody attacherGameItem = (MailAttacherGameItemBody) attacherData;
                    itemInfo.ItemId = attacherGameItem.gameItemId;
                    itemInfo.Count = attacherGameItem.amount;
                    itemInfo.LeftTime = attacherGameItem.duration;
                }
                mailAttachItem.InitItem (itemInfo, isDrawn);
                mailAttachItem.SetViewVisible (true);
            }
        }
    }

    private void HideUselessAttacherElem (int elemCount, int attacherCount) {
        if (attacherCount < elemCount) {
            for (int i = attacherCount; i < elemCount; i++) {
                MailAttachItem elem = m_AttacherList[i];
                elem.SetViewVisible (false);
            }
        }
    }
}
