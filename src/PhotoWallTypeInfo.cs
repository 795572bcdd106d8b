/*
 * A photo-wall tab that holds its EPhotoType and toggles its selection highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoWallTypeInfo : MonoBehaviour
{
    public EPhotoType CurPhotoType;
    [SerializeField]
    private Image m_SelectedImg;


    public void OnSelectChangeUI(bool isSelect)
    {
        m_SelectedImg.gameObject.SetActive(isSelect);
    }
}
