/*
 * Pairs the server's stage info for the dancing player with the GamePlayer created for them.
 */
using Protocols;

public class DramaStagePlayerInfo
{
    private DanceScenePlayerDetailInfo m_PlayerInfo;
    private GamePlayer m_GamePlayer;

    public DanceScenePlayerDetailInfo PlayerStageInfo
    {
        get { return m_PlayerInfo; }
        set { m_PlayerInfo = value; }
    }

    public GamePlayer Player
    {
        get { return m_GamePlayer; }
        set { m_GamePlayer = value; }
    }

    /// <summary>
    /// Drops the stage info and destroys the GamePlayer held in Player.
    /// </summary>
    public void ClearAssertData()
    {
        m_PlayerInfo = null;
        GamePlayer.DestoryPlayer(Player);
    }
}
