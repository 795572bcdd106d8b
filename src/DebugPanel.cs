/*
 * Draws an on-screen overlay showing the average frame time over half-second windows, build text
 * read once at start, and the last five lines passed to ReceiveLog.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

public class DebugPanel : MonoBehaviour
{
    private float m_fTimeElapsed = 0.0f;
    private int m_nFrameCount = 0;
    private float m_fTimeInterval = 0.5f;
    private string m_strFrameContent = string.Empty;
    private string m_strLogContent = string.Empty;
    private string m_strPanelContent = string.Empty;
    private List<string> m_LogInfoList = new List<string>();
    private GUIStyle guiStyle = new GUIStyle();
    string strBuildInfo = string.Empty;

    private void Start()
    {
        guiStyle.fontStyle = FontStyle.Bold;
        guiStyle.normal.textColor = Color.white;

        string strPath = GlobalDefine.AppDir + "/Res/clientBV.txt";
        // A missing file leaves the build text empty.
        if (File.Exists(strPath))
        {
            strBuildInfo = File.ReadAllText(strPath);
        }
    }

    private void Update()
    {
        m_fTimeElapsed += Time.deltaTime;
        m_nFrameCount++;
        if (m_fTimeElapsed >= m_fTimeInterval)
        {
            // Shows average seconds per frame times Time.timeScale. For example, 30 frames in 0.5
            // s at scale 1 show "0.017 ( 0.500 / 30 )".
            m_strFrameContent = (Time.timeScale * m_fTimeElapsed / m_nFrameCount).ToString("f3");
            m_strFrameContent += " ( " + m_fTimeElapsed.ToString("f3") + " / " + m_nFrameCount + " )";
            m_strFrameContent = m_strFrameContent + "      " + strBuildInfo;
            m_strPanelContent = m_strFrameContent + m_strLogContent;
            m_fTimeElapsed = 0;
            m_nFrameCount = 0;
        }
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(20, 20, 300, 400), m_strPanelContent, guiStyle);
    }

    public void ReceiveLog(string strLogInfo)
    {
        m_LogInfoList.Add(strLogInfo);
        // Keeps only the five newest lines, dropping the oldest first.
        if (m_LogInfoList.Count > 5)
        {
            m_LogInfoList.RemoveAt(0);
        }
        m_strLogContent = string.Empty;
        for (int i = 0; i < m_LogInfoList.Count; ++i)
        {
            m_strLogContent += "\n";
            m_strLogContent += m_LogInfoList[i];
        }
        // Rebuilt here too, so a new line shows at once instead of waiting for the next interval.
        m_strPanelContent = m_strFrameContent + m_strLogContent;
    }
}
