using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the player's model in a cloth view: the model of AttrData wearing the cloth tried on, the
/// effect items shown on it, and an icon (head frame) instead of the model when asked.
/// </summary>
public class ModelShower : MonoBehaviour
{
    [SerializeField]
    private Transform m_ModelRoot;
    [SerializeField]
    private ImageShower m_Icon;

    private GamePlayer m_Player;
    private Coroutine m_Coroutine;
    private List<ClothEffectItem> m_ShowItems = new List<ClothEffectItem>();

    public PlayerAttrData AttrData { get; set; }

    public void OnTryOnCloth(ClothData cloth)
    {
        gameObject.SetActive(true);
        m_ModelRoot.gameObject.SetActive(true);
        m_Icon.SetViewVisible(string.Empty, string.Empty, false, false);
        if (m_Coroutine != null)
            GameMain.maingame.StopCoroutine(m_Coroutine);
        m_Coroutine = GameMain.maingame.StartCoroutine(TryOnCloth(cloth));
    }

    private IEnumerator TryOnCloth(ClothData cloth)
    {
        if (m_Player == null && AttrData != null)
        {
            m_Player = GamePlayer.CreatePlayer(AttrData, false);
            IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, false);
            while (itor.MoveNext())
                yield return null;
            m_Player.transform.SetParent(m_ModelRoot);
            m_Player.transform.localPosition = Vector3.zero;
        }
        if (m_Player != null)
        {
            IEnumerator itor = m_Player.RoleFitting.TryOnCloth(cloth);
            while (itor.MoveNext())
                yield return null;
        }
        m_Coroutine = null;
    }

    public void ShowIcon(string iconPath, string icon)
    {
        gameObject.SetActive(true);
        m_ModelRoot.gameObject.SetActive(false);
        m_Icon.SetViewVisible(iconPath, icon, true, false);
    }

    public void ShowItem(ClothEffectItem item)
    {
        gameObject.SetActive(true);
        m_ModelRoot.gameObject.SetActive(true);
        if (!m_ShowItems.Contains(item))
            m_ShowItems.Add(item);
    }

    public void HideItem(ClothEffectItem item)
    {
        m_ShowItems.Remove(item);
    }

    public void HideUI()
    {
        if (m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }
        if (m_Player != null)
            GamePlayer.DestoryPlayer(ref m_Player);
        m_ShowItems.Clear();
        gameObject.SetActive(false);
    }
}
