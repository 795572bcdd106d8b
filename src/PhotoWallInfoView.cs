/*
 * Switches among a profile's photo walls. RefreshView stores the role id and avatar, then opens
 * the personal wall, while OnClickChangeWall opens the type carried by a tab. ShowPicGroup
 * initialises every PicGroup whose m_PhotoType matches, hides the rest and highlights only the
 * matching tabs. ClearData releases and hides all groups.
 */
using UnityEngine;

public class PhotoWallInfoView : MonoBehaviour
{
    //相册
    [SerializeField]
    private PicGroup[] m_PicGroups = null;
    [SerializeField]
    private PhotoWallTypeInfo[] m_PhotoWallTypes = null;

    private ulong m_RoleId;
    private string m_HeadIcon = string.Empty;
    [SerializeField]
    private PersonalBoardControl m_PersonalBoardControl;

    public void OnClickChangeWall(PhotoWallTypeInfo wallType)
    {
        ShowPicGroup(wallType.CurPhotoType);
    }

    /// <summary>
    /// InitPicGroup is called again each time a type is shown, so switching back to a wall
    /// re-initialises it with the stored role id and avatar.
    /// </summary>
    private void ShowPicGroup(EPhotoType photoType)
    {
        for (int i = 0; i < m_PicGroups.Length; i++)
        {
            if (m_PicGroups[i].m_PhotoType == photoType)
            {
                m_PicGroups[i].InitPicGroup(m_RoleId, m_PersonalBoardControl, m_HeadIcon);
            }
            else
            {
                m_PicGroups[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_PhotoWallTypes.Length; i++)
        {
            m_PhotoWallTypes[i].OnSelectChangeUI(photoType == m_PhotoWallTypes[i].CurPhotoType);
        }

    }

    //显示作为View
    public void RefreshView(PlayerAttrData attrData)
    {
        m_RoleId = attrData.RoleId;
        m_HeadIcon = attrData.Avatar;
        ShowPicGroup(EPhotoType.PersonalPhotoWall);
    }

    public void ClearData()
    {
        for (int i = 0; i < m_PicGroups.Length; i++)
        {
            m_PicGroups[i].ReleaseAndHide();
        }
    }
}
