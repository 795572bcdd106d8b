/*
 * Shows one player body in a UI RawImage through a render-texture camera. ShowModels appends a sex
 * suffix to the animation name; for a new npc id it tears down the previous body and starts
 * CreateRole on the game's main coroutine host, otherwise it only switches the clip on the
 * existing body. CreateRole builds the body step by step, then waits until mAniLoaded is set from
 * outside before playing the clip and creating the camera, whose target texture feeds the
 * RawImage. mNpcId and m_Coroutine are the shared state that RemoveModels resets.
 */
using Protocols;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DramaModelView : MonoBehaviour
{
    [SerializeField] RectTransform m_TopLeft;
    [SerializeField] RectTransform m_BottomRight;
    [SerializeField] RawImage m_RawImage;

    /// <summary>
    /// -1 stands for no model; RemoveModels restores it so the next ShowModels with a real id
    /// rebuilds the body.
    /// </summary>
    int mNpcId = -1;
    GamePlayer m_FirstPlayer;
    Coroutine m_Coroutine;

    public bool mAniLoaded { get;set; }

    public void ShowModels(int npcId, string aniName, ESex sex, PlayerAttrData data)
    {
        // E.g. "idle" with ESex.Male becomes "idle_boy"; any other sex gets "_girl".
        aniName += (sex == ESex.Male) ? "_boy" : "_girl";
        if (mNpcId != npcId)
        {
            RemoveModels();
            mNpcId = npcId;
            if(m_Coroutine != null)
            {
                // The coroutine runs on GameMain.maingame rather than this component, so it has to
                // be stopped there.
                GameMain.maingame.StopCoroutine(m_Coroutine);
                m_Coroutine = null;
            }
            m_Coroutine = GameMain.maingame.StartCoroutine(CreateRole(data, aniName));
        }
        else
        {
            ChangeAni(aniName);
        }
      
    }

    void ChangeAni(string aniName)
    {
        if (m_FirstPlayer != null)
        {
            // Clips are added lazily, only when the animation has none under that name.
            if (m_FirstPlayer.RoleAni.OwnerAni.GetClip(aniName) == null)
            {
                m_FirstPlayer.RoleAni.AddAniClip(aniName, aniName);
            }
           m_FirstPlayer.RoleAni.OwnerAni.Play(aniName);
        }
    }
    
    IEnumerator CreateRole(PlayerAttrData first, string aniName)
    {
        var player = GamePlayer.CreatePlayer(first, false);
        m_FirstPlayer = player;
        m_RawImage.gameObject.SetActive(false);
        // CreateBody returns an enumerator that is stepped once per frame, spreading the build
        // over several frames.
        var itor = player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }
        // Waits until other code sets mAniLoaded; until then the body exists but the image stays
        // hidden.
        while(!mAniLoaded)
        {
            yield return null;
        }
        m_FirstPlayer.RoleAni.AddAniClip(aniName, aniName);
        m_FirstPlayer.RoleAni.OwnerAni.Play(aniName);
        CreateUiRoleCamera(m_FirstPlayer);
    }

    /// <summary>
    /// 移除模型
    /// </summary>
    public void RemoveModels()
    {
        // Stopping a build in progress keeps a half-made body from finishing after removal.
        if (m_Coroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        if (m_FirstPlayer != null)
        {
            GamePlayer.DestoryPlayer(m_FirstPlayer);
        }
        m_RawImage.texture = null;
        m_RawImage.gameObject.SetActive(false);
        mNpcId = -1;
    }

    void CreateUiRoleCamera(GamePlayer player)
    {
        // The camera renders at the RawImage's rect size, framed by the two corner transforms.
        var imgRect = m_RawImage.transform.GetComponent<RectTransform>().rect;
        var size = imgRect.size;
        var cam = player.CreateUICamera(m_TopLeft.position, m_BottomRight.position, size);
        cam.transform.localPosition = new Vector3(0, 1.95f, 5);
        var quaternion = cam.transform.localRotation;
        quaternion.eulerAngles = new Vector3(6.83f, 180, 0);
        cam.transform.localRotation = quaternion;
        m_RawImage.texture = cam.targetTexture;
        // The image is shown only once the camera has a target texture.
        if (m_RawImage.texture != null)
        {
            m_RawImage.gameObject.SetActive(true);
        }
    }
}
