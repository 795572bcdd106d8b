/*
 * Loads ".smp" audio files as MPEG clips and caches one loader per resolved path, falling back
 * from AppDir to BakDir. OnAssetDownload turns the downloaded WWW into a non-3D streamed
 * AudioClip. GetMusic returns that clip, and OnAssetRelease destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class MusicLoader : AssetLoader
{
    private static Dictionary<string, MusicLoader> s_AllMusic = new Dictionary<string, MusicLoader>();

    private MusicLoader(string strMusicPath, AudioType eAudioType) :
        base(strMusicPath)
    {
        m_eAudioType = eAudioType;
    }

    bool m_bIs3D = false;
    AudioType m_eAudioType;
    AudioClip m_AudioClip = null;

    public static MusicLoader LoadMusic(string strMusicName)
    {
        string extension = ".smp";
        AudioType audioType = AudioType.MPEG;
        MusicLoader musicLoader = null;

        string strMusicPath = GlobalDefine.AppDir +
            GlobalDefine.s_MusicMidDir + "/" +
            strMusicName.ToLower() + extension;

        if (!File.Exists(strMusicPath))
        {
            strMusicPath = GlobalDefine.BakDir +
                GlobalDefine.s_MusicMidDir + "/" +
                strMusicName.ToLower() + extension;
        }

        // A reused loader gets AssetInUse; ReleaseMusic is the matching call.
        if (s_AllMusic.ContainsKey(strMusicPath))
        {
            musicLoader = s_AllMusic[strMusicPath];
            musicLoader.AssetInUse();
        }
        else
        {
            musicLoader = new MusicLoader(strMusicPath, audioType);
            s_AllMusic.Add(strMusicPath, musicLoader);
        }

        return musicLoader;
    }

    public void ReleaseMusic()
    {
        AssetNoUse();
    }

    public AudioClip GetMusic()
    {
        return m_AudioClip;
    }

    protected override void OnAssetDownload()
    {
        if (m_AssetWWW != null)
        {
            // The arguments are threeD false, stream true and the type chosen in LoadMusic. The
            // WWW field is nulled afterwards, so a later call keeps the existing clip.
            m_AudioClip = m_AssetWWW.GetAudioClip(m_bIs3D, true, m_eAudioType);
            m_AssetWWW = null;
        }
    }

    protected override void OnAssetRelease()
    {
        // After release the field is null, so GetMusic returns null.
        if (m_AudioClip != null)
        {
            UnityEngine.Object.Destroy(m_AudioClip);
            m_AudioClip = null;
        }
    }

    protected override void OnLoaderUseless()
    {
        // Removing the entry makes the next LoadMusic for this path create a new loader.
        s_AllMusic.Remove(m_strAssetPath);
    }
}
