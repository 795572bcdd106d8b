/*
 * One selectable row in a location list. It keeps the location's id and name, reports them to its
 * LocationView when clicked, and lets the view toggle its check mark through OnShowCheckedImg.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationItem : MonoBehaviour
{
    [SerializeField]
    private Text m_LocationText;
    [SerializeField]
    private Image m_CheckedImg;

    private int m_Id;
    private string m_Name;
    private LocationView m_locationControl;

    public void InitItem(StaticData.LocationStaticData locationData, LocationView locationControl)
    {
        m_LocationText.text = locationData.Name;
        m_Id = locationData.Id;
        m_Name = locationData.Name;
        m_locationControl = locationControl;
    }

    public void OnClick()
    {
        m_locationControl.OnSelectArea(m_Id, m_Name);
    }

    public void OnShowCheckedImg(bool show)
    {
        m_CheckedImg.gameObject.SetActive(show);
    }

    public int GetAreaId()
    {
        return m_Id;
    }
}
