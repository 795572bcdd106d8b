/*
 * Shows a heart marker between the two partners of each complete angel or demon love team in the
 * wait room. Awake spawns two inactive heart instances from the serialized prefab. InitHeart
 * activates the hearts of complete teams, resets them to zero percent, places them and turns on
 * Update, which then repositions each active heart every frame. SetLoveHearPesent routes a percent
 * to the heart of the team containing a player. OnDisable destroys both instances, and they are
 * created only in Awake, so a re-enabled component finds them null and its methods skip them.
 */
using UnityEngine;

public class TitleHeartManager : MonoBehaviour
{
    /// <summary>
    /// The prefab must carry a TitleHeart component; otherwise GetComponent yields null and every
    /// heart check below is skipped.
    /// </summary>
    [SerializeField]
    private GameObject m_TitleHeartPreb;

    TitleHeart m_AngelHeart;
    TitleHeart m_DemonHeart;

    /// <summary>
    /// Gates the per-frame repositioning; set by InitHeart and cleared only by HideAllHeart.
    /// </summary>
    bool m_IsUpdate = false;

    /// <summary>
    /// Reads 0 when the heart does not exist, for example after OnDisable has destroyed it.
    /// </summary>
    public int AngelPercent
    {
        get
        {
            if (m_AngelHeart != null)
                return m_AngelHeart.Pecent;
            return 0;
        }
    }

    public int DemonPercent
    {
        get
        {
            if (m_DemonHeart != null)
                return m_DemonHeart.Pecent;
            return 0;
        }
    }

    /// <summary>
    /// Either heart being shown counts as visible.
    /// </summary>
    public bool HeartVisible()
    {
        if (m_AngelHeart != null && m_AngelHeart.gameObject.activeSelf == true)
            return true;
        if (m_DemonHeart != null && m_DemonHeart.gameObject.activeSelf == true)
            return true;

        return false;
    }

    /// <summary>
    /// Nothing happens unless some heart is visible, though not necessarily the target one. The
    /// angel team is checked first, so a player found in both complete teams updates only the angel
    /// heart, and a player in neither is ignored.
    /// </summary>
    public void SetLoveHearPesent(int pesent,ulong playerId)
    {
        if (HeartVisible())
        {
            if (WaitRoomLogic.waitRoomlogic.AngelTeam != null
                && WaitRoomLogic.waitRoomlogic.AngelTeam.IsComplete()
                && WaitRoomLogic.waitRoomlogic.AngelTeam.Contains(playerId))
            {
                m_AngelHeart.SetPercent(pesent);
            }
            else if (WaitRoomLogic.waitRoomlogic.DemonTeam != null
                && WaitRoomLogic.waitRoomlogic.DemonTeam.IsComplete()
                && WaitRoomLogic.waitRoomlogic.DemonTeam.Contains(playerId))
            {
                m_DemonHeart.SetPercent(pesent);
            }
        }
    }

    /// <summary>
    /// Each heart is shown only if its team exists and IsComplete. Tracking is enabled even when
    /// neither heart is shown, which is harmless because Update also requires the heart to be
    /// active.
    /// </summary>
    public void InitHeart()
    {
        if (m_AngelHeart != null && WaitRoomLogic.waitRoomlogic.AngelTeam != null && WaitRoomLogic.waitRoomlogic.AngelTeam.IsComplete() )
        {
            m_AngelHeart.SetActive(true);
            m_AngelHeart.SetPercent(0);
            SetHeart(m_AngelHeart, ELoveTeamType.Angel);
        }

        if (m_DemonHeart != null && WaitRoomLogic.waitRoomlogic.DemonTeam != null && WaitRoomLogic.waitRoomlogic.DemonTeam.IsComplete() )
        {
            m_DemonHeart.SetActive(true);
            m_DemonHeart.SetPercent(0);
            SetHeart(m_DemonHeart,ELoveTeamType.Demon);
        }

       

        m_IsUpdate = true;
    }

    public void HideAllHeart()
    {
        if (m_AngelHeart != null)
            m_AngelHeart.SetActive(false);
        if (m_DemonHeart != null)
            m_DemonHeart.SetActive(false);

        m_IsUpdate = false;
    }

    /// <summary>
    /// Leaves m_IsUpdate set; Update skips the hidden heart because it checks activeSelf.
    /// </summary>
    public void HideHeart(ELoveTeamType type)
    {
        if (m_AngelHeart != null && type == ELoveTeamType.Angel)
            m_AngelHeart.SetActive(false);
        if (type == ELoveTeamType.Demon && m_DemonHeart != null)
            m_DemonHeart.SetActive(false);
    }

    public void SetHearSpecial(ELoveTeamType type)
    {
        if (type == ELoveTeamType.Angel && m_AngelHeart != null && m_AngelHeart.gameObject.activeSelf)
        {
        }

        if (type == ELoveTeamType.Demon && m_DemonHeart != null && m_DemonHeart.gameObject.activeSelf)
        {
            
        }
    }

    /// <summary>
    /// Any type other than None or Angel selects the demon team.
    /// </summary>
    private void SetHeart(TitleHeart heart,ELoveTeamType type)
    {
        if (type == ELoveTeamType.None)
            return;

        LoveTeamInfo loveTeam;
        if (type == ELoveTeamType.Angel )
        {
            loveTeam = WaitRoomLogic.waitRoomlogic.AngelTeam;
        }
        else
        {
            loveTeam = WaitRoomLogic.waitRoomlogic.DemonTeam;
        }

        if (loveTeam == null)
        {
            GlobalFunc.LogError("love team is null");
            return;
        }

        // Either partner missing from the wait room hides the heart. Update then ignores it until
        // InitHeart reactivates it.
        ulong playerId = loveTeam.Left;
        ulong otherplayerId = loveTeam.Right;
        WaitRoomPlayerInfo player = WaitRoomLogic.waitRoomlogic.GetPlayerById(playerId);
        WaitRoomPlayerInfo otherPlayer = WaitRoomLogic.waitRoomlogic.GetPlayerById(otherplayerId);

        if (player != null && otherPlayer != null)
        {
            GamePlayer gamePlayer = player.PlayerBody;
            GamePlayer otherGamePlayer = otherPlayer.PlayerBody;
            Transform petHeartTrans = gamePlayer.RolePivot.PlayerToCamH;
            Transform cell = otherGamePlayer.RolePivot.PlayerToCamH;
            Vector3 petPos = petHeartTrans.position;
            Vector3 otherPetPos = cell.position;
            Vector3 pos = default(Vector3);
            // Only x and z are averaged, and the height is pinned at 2; e.g. partners at (0, 1.7,
            // 0) and (2, 1.6, 4) put the heart at (1, 2, 2).
            pos.x = (petPos.x + otherPetPos.x) / 2;
            pos.y = 2;
            pos.z = (petPos.z + otherPetPos.z) / 2;
            heart.transform.position = pos;
            // Turns the heart toward the current scene camera's position so it faces the viewer
            // every frame.
            heart.transform.LookAt(MSceneBehaviour.Current.CurSceneCamera.transform.position);
        }
        else
        {
            if(heart.gameObject.activeSelf)
                heart.SetActive(false);
        }
        return;
    }

    
    void Update()
    {
        if (m_IsUpdate)
        {
            if (m_AngelHeart != null && m_AngelHeart.gameObject.activeSelf == true && WaitRoomLogic.waitRoomlogic.AngelTeam != null && WaitRoomLogic.waitRoomlogic.AngelTeam.IsComplete())
            {
                SetHeart(m_AngelHeart,ELoveTeamType.Angel);
            }

            if (m_DemonHeart != null && m_DemonHeart.gameObject.activeSelf == true && WaitRoomLogic.waitRoomlogic.DemonTeam != null && WaitRoomLogic.waitRoomlogic.DemonTeam.IsComplete())
            {
                SetHeart(m_DemonHeart,ELoveTeamType.Demon);
            }
        }
    }

    void OnDisable()
    {
        if (m_AngelHeart != null)
        Destroy(m_AngelHeart.gameObject);
        if (m_DemonHeart != null)
            Destroy(m_DemonHeart.gameObject);
    }

    /// <summary>
    /// The two hearts are separate instances of the same prefab with unit scale. They start
    /// inactive, so HeartVisible is false until InitHeart shows them.
    /// </summary>
    void Awake()
    {
        GameObject obj = Instantiate(m_TitleHeartPreb);
        obj.transform.localScale = Vector3.one;
        m_AngelHeart = obj.GetComponent<TitleHeart>();
        obj.SetActive(false);

        GameObject demonObj = Instantiate(m_TitleHeartPreb);
        demonObj.transform.localScale = Vector3.one;
        m_DemonHeart = demonObj.GetComponent<TitleHeart>();
        demonObj.SetActive(false);
    }
}
