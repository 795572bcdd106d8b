using UnityEngine;


public abstract class AssetLoader
{
    #region Members

    protected WWW m_AssetWWW;
    protected AssetBundle m_AssetBundle;

    protected string m_strAssetPath = string.Empty;
    private bool m_bIsResident = false;
    private int m_nAssetRefer;

    private bool m_bExistRes = true;

    private bool m_bHasStart;
    private bool m_bHasDownload;

    private bool m_bPreProcess;
    private bool m_bHasProcess;
    private bool m_bHasRelease;

    #endregion Members


    #region Constructors

    protected AssetLoader(string strAssetPath)
    {
        m_strAssetPath = strAssetPath;

        // m_bIsResident is always false at this point, so every loader starts holding one
        // reference.
        m_nAssetRefer = m_bIsResident ? 0 : 1;
    }

    #endregion Constructors


    #region Property

    /// <summary>
    /// 资源路径
    /// </summary>
    public string AssetPath
    {
        get { return m_strAssetPath; }
    }

    /// <summary>
    /// 资源是否准备好
    /// </summary>
    public bool AssetReady
    {
        get { return DownloadReady && ProcessReady; }
    }

    /// <summary>
    /// 资源是否存在
    /// </summary>
    public bool ExistRes
    {
        get { return m_bExistRes; }
    }

    private bool DownloadReady
    {
        get
        {
            // The request is made only once, and never for a loader already flagged released.
            if (!m_bHasStart && !m_bHasRelease && LoaderManager.HaveSeat())
            {
                m_bHasStart = true;

                string strFullPath = "file://" + m_strAssetPath;
                m_AssetWWW = new WWW(strFullPath);

                LoaderManager.AddWWW(m_AssetWWW);
            }

            if (m_bHasStart && !m_bHasDownload)
            {
                if (m_AssetWWW != null && m_AssetWWW.isDone)
                {
                    m_bHasDownload = true;
                    // m_bHasDownload is set even on error, so processing still runs and AssetReady
                    // can become true; only ExistRes tells a failed load apart.
                    if (m_AssetWWW.error == null)
                    {
                        OnAssetDownload();

                        // Release may have been flagged while the request was running, so anything
                        // OnAssetDownload just produced is freed at once.
                        if (m_bHasRelease)
                        {
                            OnAssetRelease();
                        }
                    }
                    else
                    {
                        m_bExistRes = false;
                        GlobalFunc.LogError("asset load error: " + m_strAssetPath + " -- " + m_AssetWWW.error);
                    }
                }
            }

            return m_bHasDownload;
        }
    }

    private bool ProcessReady
    {
        get
        {
            if (m_bHasDownload)
            {
                if (!m_bPreProcess)
                {
                    // IsPreprocDone is asked on every poll until it first returns true, and is not
                    // asked again after that.
                    m_bPreProcess = IsPreprocDone();
                }

                if (m_bPreProcess)
                {
                    if (!m_bHasProcess)
                    {
                        m_bHasProcess = true;

                        OnAssetProcess();

                        if (m_bHasRelease)
                        {
                            OnAssetRelease();
                        }
                    }
                }
            }

            return m_bHasProcess;
        }
    }

    #endregion Property


    #region Public Functions

    /// <summary>
    /// Each call needs a matching AssetNoUse, or the count never reaches zero.
    /// </summary>
    protected void AssetInUse()
    {
        if (!m_bIsResident)
        {
            m_nAssetRefer++;
        }
    }

    protected void AssetNoUse()
    {
        if (!m_bIsResident)
        {
            m_nAssetRefer--;
            // The release path runs whenever the count is zero or below, so an extra AssetNoUse
            // after zero repeats OnLoaderUseless and OnAssetRelease.
            if (m_nAssetRefer <= 0)
            {
                m_bHasRelease = true;

                //通知该资源无可用链接
                OnLoaderUseless();
                
                OnAssetRelease();
            }
        }
    }

    #endregion Public Functions


    #region Protected Functions

    #region Virtual Member

    protected virtual bool IsPreprocDone()
    {
        return true;
    }

    protected virtual void OnAssetDownload()
    {
        if (m_AssetWWW != null)
        {
            LoaderManager.RemoveWWW(m_AssetWWW);
            // Moves the bundle out of the WWW and drops the request, so from here on release goes
            // through m_AssetBundle.
            m_AssetBundle = m_AssetWWW.assetBundle;
            m_AssetWWW = null;
        }
    }

    protected virtual void OnAssetProcess()
    { }

    protected virtual void OnAssetRelease()
    {
        if (m_AssetWWW != null)
        {
            if (m_AssetWWW.assetBundle != null)
            {
                m_AssetWWW.assetBundle.Unload(true);
            }

            LoaderManager.RemoveWWW(m_AssetWWW);
            m_AssetWWW = null;
        }

        if (m_AssetBundle != null)
        {
            // The field is cleared before Unload(true), which also destroys objects loaded from
            // the bundle, so a nested release call finds nothing left to free.
            AssetBundle ab = m_AssetBundle;
            m_AssetBundle = null;

            ab.Unload(true);
        }
    }

    #endregion Virtual Member

    #region Abstract Member

    protected abstract void OnLoaderUseless();

    #endregion Abstract Member

    #endregion Protected Functions
}
