/*
 * Stage marker for quest stages. It supplies only its stage type and keeps the base greying and
 * point lighting unchanged.
 */
using StaticData;

public class StageNormalItem : StageBaseItem
{

    public override EDramaStageType mStageType { get { return StaticData.EDramaStageType.Quest; } }

    public override void InitStage(StaticData.DramaStageEntry stageEntry)
    {
        base.InitStage(stageEntry);
    }

    public override void RefreshStage(Protocols.StageDataInfo stageinfo)
    {
        base.RefreshStage(stageinfo);
    }
}
