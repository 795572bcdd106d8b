/*
 * Handles one network response. Once Register has hooked CommonProcesser into NetManager, a
 * PlayerFunctionFaceRsp with a nonzero retCode makes DramaParamController.SetOrigiPose(null) run.
 */
using Protocols;

public class PoseNetProcesser
{
    private static PoseNetProcesser instance = new PoseNetProcesser();
    public static PoseNetProcesser Instance => instance;

    public void Register()
    {
        NetManager.RegProcesser(2105, 334, this.CommonProcesser);
    }

    private void CommonProcesser(Protocols.Protocol netMsg)
    {
        // Any other message type that reaches this handler is ignored.
        if (netMsg is PlayerFunctionFaceRsp)
        {
            this.PlayerFunctionFaceProcesserRsp(netMsg as PlayerFunctionFaceRsp);
        }
    }

    private void PlayerFunctionFaceProcesserRsp(PlayerFunctionFaceRsp pMsg)
    {
        if (pMsg.retCode != 0)
        {
            DramaParamController.SetOrigiPose(null);
        }
    }
}
