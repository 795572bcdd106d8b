/*
 * Wraps one wearable part of a figure. LoadFigure picks a concrete subclass from the item type.
 * CreateFigure and DestroyFigure build and tear down the scene instances, and ReleaseFigure also
 * frees the loaded resource. Subclasses do the instance work through the abstract hooks, while the
 * base keeps the creation flag so those hooks do not run twice in a row. The expected order is
 * load, wait for BodyReady, create, then destroy or release.
 */
using UnityEngine;

public abstract class BodyFigure
{
    bool m_bHasCreated = false;
    int m_nFigureID;
    StaticData.EItemType m_eBodyType;
    string m_strBodyRes = string.Empty;
    int m_nStyle;

    protected BodyFigure(int nFigureID, StaticData.EItemType eBodyType, string strBodyRes, int nStyle)
    {
        m_nFigureID = nFigureID;
        m_eBodyType = eBodyType;
        m_strBodyRes = strBodyRes;
        m_nStyle = nStyle;
    }

    public int FigureID
    {
        get { return m_nFigureID; }
    }

    public StaticData.EItemType BodyType
    {
        get { return m_eBodyType; }
    }

    public string BodyRes
    {
        get { return m_strBodyRes; }
    }

    public int Style
    {
        get { return m_nStyle; }
    }

    /// <summary>
    /// 操作
    /// </summary>
    public virtual bool BodyReady { get; private set; }

    /// <summary>
    /// 资源
    /// </summary>
    public virtual bool ExistRes { get; private set; }

    public bool HasCreated
    {
        get { return m_bHasCreated; }
    }

    /// <summary>
    /// Returns null when the type matches none of the four part checks. Accessory and jewelry types
    /// both get Body_Accessory. The checks run in order, so a type that passes several goes to the
    /// first match.
    /// </summary>
    static public BodyFigure LoadFigure(int nFigureID, StaticData.EItemType eBodyType, string strBodyRes, int nStyle)
    {
        BodyFigure bodyFigure = null;
        if (GlobalFunc.IsClothPart(eBodyType))
        {
            bodyFigure = new Body_Cloth(nFigureID, eBodyType, strBodyRes, nStyle);
        }
        else if (GlobalFunc.IsSurfacePart(eBodyType))
        {
            bodyFigure = new Body_Surface(nFigureID, eBodyType, strBodyRes, nStyle);
        }
        else if (GlobalFunc.IsAccessoryPart(eBodyType))
        {
            bodyFigure = new Body_Accessory(nFigureID, eBodyType, strBodyRes, nStyle);
        }
        else if (GlobalFunc.IsJewelryPart(eBodyType))
        {
            bodyFigure = new Body_Accessory(nFigureID, eBodyType, strBodyRes, nStyle);
        }

        return (bodyFigure);
    }

    public void CreateFigure(EGameLayer eFigureLayer, bool bUseLightProb)
    {
        // The flag turns repeated calls into a no-op until DestroyFigure clears it.
        if (!m_bHasCreated)
        {
            m_bHasCreated = true;
            CreateBody(eFigureLayer, bUseLightProb);
        }
    }

    public void DestroyFigure()
    {
        if (m_bHasCreated)
        {
            DestroyBody();
            m_bHasCreated = false;
        }
    }
    public void ReleaseFigure()
    {
        // Instances are destroyed before the resource is released, because the subclasses clone
        // them from that resource.
        DestroyFigure();
        ReleaseBody();
    }

    public abstract void ChangeLayer(EGameLayer eFigureLayer);

    public abstract void ChangeLight(bool bUseLightProb);

    protected abstract void CreateBody(EGameLayer eFigureLayer, bool bUseLightProb);

    protected abstract void DestroyBody();

    protected abstract void ReleaseBody();
}
