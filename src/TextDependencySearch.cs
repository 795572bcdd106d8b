/*
 * Scans UI for text and sprite names that contain an entry from one of two fixed lists, and
 * appends each hit to a log file as the object's path from the root plus the matched entry. On
 * Awake it scans this object's own children once. OnClickSearchScene instead collects scene file
 * names under Assets/Scenes. A coroutine then opens the window whose EWndID matches each name,
 * moves loose root objects under searchParentObj, waits, scans text and destroys what it captured.
 * lockObjs lists the objects kept out of this cleanup.
 */
using ProtoBuf;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 文字依赖查找器 用于uiResource中文字替换</summary>
public class TextDependencySearch : MonoBehaviour
{
    /// <summary>
    /// Both logs are opened in append mode, so hits from earlier runs stay in the files.
    /// </summary>
    string m_TextFilePath = GlobalDefine.s_LogDir + "/stringSearchLog.txt";
    string m_ImageFilePath = GlobalDefine.s_LogDir + "/imageSearchLog.txt";

    string scenePath = GlobalDefine.AppDir + "/Assets/Scenes";

    /// <summary>
    /// Parent that loose root objects are moved under during a scene scan.
    /// </summary>
    [SerializeField]
    Transform searchParentObj;
    /// <summary>
    /// Objects excluded from reparenting and from the Destroy pass after each window; IndexOf
    /// compares them by reference.
    /// </summary>
    [SerializeField]
    List<GameObject> lockObjs;

    //string 替换目标列表
    List<string> m_TargetStrs = new List<string>()
    {
        "M币",
        "绑点M币",
        "G币",
        "LV",
        "ID",
        "BPM",
        "exp",
        "BOSS",
        "GVG",
        "VS",
        "max",
        "min",
        "loading",
        "1st",
        "2nd",
        "3rd",
        "win",
        "lose",
        "shop",
        "no.1",

        "情侣",
        "情侣约会",
        "情侣等级",
        "结婚",
        "伴侣",
        "结婚殿堂",
        "求婚誓言",
        "我要结婚",
        "婚房",
        "离婚",
        "我的婚房",
        "求婚戒指",
        "婚礼教堂",
        "结婚大礼包",
        "玫瑰花束",
        "黄玫瑰",
        "求婚钻戒",
        "一生一世",
        "三生笔",
        "天作之合",
        "祝福卡",
        "情人饼干",
        "甜甜蜜蜜",

        "subway",
        "perfect",
        "great",
        "good",
        "bad",
        "miss",
        "combo",
        "连p",
        "showtime",
        "sss",
        "ss",
        "level",
        "space",
        "TA",

        "夫妻",
        "踢",
        "伴郎",
        "伴娘",
        "婚",
        "双倍",
        "爱人",
    };

    //image 替换目标列表
    List<string> m_ImageStrs = new List<string>()
    {
        "wenzi_ql",
        "pinfen_",
        "vip_",
        "wenzi_hljt",
        "icon_hot",
        "icon_new",
        "icon_no1",
        "icon_shengji",
        "icon_wtboss",
        "lose",
        "mall",
        "shangcheng",
        "win",
        "wutuanzhan",
        "zhoumoshuangbei",
        "shuzi_pm_",
        "tiaowu_vs",
        "wenzi_jhdt",
        "wenzi_max",
        "wenzi_td",
    };

    /// <summary>
    /// 遍历场景搜索文字
    /// </summary>
    public void OnClickSearchScene()
    {
        // Receives bare file names such as "Login.unity", not paths.
        List<string> szUIUnityPath = new List<string>();

        FileSystemInfo dirInfo = new DirectoryInfo(scenePath);
        // Recurses into subfolders but keeps names only, so same-named scenes in different folders
        // both appear.
        GetFiles(dirInfo, szUIUnityPath, ".unity");

        if(szUIUnityPath.Count <= 0)
        {
            GlobalFunc.LogError("scenePath is error");
            return;
        }

        StartCoroutine(LoadScene(szUIUnityPath));
    }

    /// <summary>
    /// 递归查找目录下的文件名
    /// </summary>
    /// <param name="info"></param>
    /// <param name="list"></param>
    void GetFiles(FileSystemInfo info, List<string> list, string extension)
    {
        if (!info.Exists)
            return;

        DirectoryInfo dir = info as DirectoryInfo;

        if (dir == null)
            return;

        FileSystemInfo[] files = dir.GetFileSystemInfos();
        for (int i = 0; i < files.Length; i++)
        {
            if (files[i].GetType() == typeof(FileInfo))
            {
                //是文件 
                if (files[i].Extension == extension)
                {
                    list.Add(files[i].Name);
                }
            }
            else
            {
                //对于子目录，进行递归调用 
                GetFiles(files[i], list, extension);
            }
        }
    }

    /// <summary>
    /// 依次打开场景对应的界面并查找文字
    /// </summary>
    /// <param name="szUIUnityPath"></param>
    /// <returns></returns>
    private IEnumerator LoadScene(List<string> szUIUnityPath)
    {
        for (int i = 0; i < szUIUnityPath.Count; i++)
        {
            string fileName = szUIUnityPath[i];
            GlobalFunc.LogError(string.Format("开始查找{0},index = {1}", fileName, i.ToString()));
            // Cuts at the first dot: "Login.unity" gives "Login", and "a.b.unity" gives "a".
            int index = fileName.IndexOf(".");
            string wndIdStr = fileName.Substring(0, index);
            // Enum.IsDefined is case-sensitive, so the name must exactly match an EWndID member;
            // otherwise the scene is logged and skipped.
            if (!System.Enum.IsDefined(typeof(EWndID), wndIdStr))
            {
                GlobalFunc.LogError(wndIdStr + "is not ewndId");
                continue;
            }

            EWndID id = (EWndID)System.Enum.Parse(typeof(EWndID), wndIdStr);

            // Advances the iterator one step per frame until it ends; the values it yields are not
            // waited on.
            var itor = UIManager.ShowUIAsync(id);
            while (itor.MoveNext())
            {
                yield return null;
            }
            UIWindow window = UIManager.uimanager.GetUIWnd(id);
            if (window == null)
            {
                GlobalFunc.LogError(id + "window is no exist");
                continue;
            }

            // Captures every active GameObject, children included, before the wait. The same array
            // drives the Destroy pass below, so objects created later are not destroyed.
            var gos = (GameObject[])FindObjectsOfType(typeof(GameObject));
            foreach (GameObject go in gos)
            {
                // Only root objects are moved; their children travel with them.
                if(lockObjs.IndexOf(go) < 0 && go.transform.parent == null)
                    go.gameObject.transform.SetParent(searchParentObj);
            }

            yield return new WaitForSeconds(3.0f);

            // Scans Text under this component only, and images are not scanned in this pass.
            StartSearchText();

            GlobalFunc.LogError(string.Format("查找{0}结束", fileName));

            foreach (GameObject go in gos)
            {
                // lockObjs must contain this component's own object, or it is destroyed here and
                // the coroutine ends.
                if (lockObjs.IndexOf(go) < 0)
                    Destroy(go);
            }
        }

        GlobalFunc.LogError("search scene Finish-----------------------------------");
    }

    void Awake()
    {
        // Runs both scans once, over whatever children exist when Awake runs.
        StartSearchText();
        StarSearchImage();
    }

    /// <summary>
    /// 遍历整个界面的Text 查找目标文字元素
    /// </summary>
    void StartSearchText()
    {
        // The true argument includes inactive children.
        var superLabels = GetComponentsInChildren<Text>(true);
        for (int i = 0; i < superLabels.Length; i++)
        {
            var str = superLabels[i].text;
            for (int j = 0; j < m_TargetStrs.Count; j++)
            {
                // Case-insensitive substring test where the first matching entry is logged and the
                // rest skipped, so list order matters. Text "绑点M币" logs "M币" because that entry
                // comes first, and "sss" text is reported as "sss" because that entry precedes
                // "ss".
                if (str.IndexOf(m_TargetStrs[j], System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    string info = GlobalFunc.GetPathFromRoot(superLabels[i].transform) + ": has\"" + m_TargetStrs[j] + "\"";
                    WriteLog(m_TextFilePath, info);
                    break;
                }
            }
        }
        GlobalFunc.LogError("Finish-----------------------------------");
    }

    /// <summary>
    /// 遍历整个界面的Image 查找目标文字元素
    /// </summary>
    void StarSearchImage()
    {
        var superLabels = GetComponentsInChildren<Image>(true);
        for (int i = 0; i < superLabels.Length; i++)
        {
			// An Image without a sprite has no name to test.
			if (superLabels[i].sprite == null)
			{
				continue;
			}
            var str = superLabels[i].sprite.name;
            for (int j = 0; j < m_ImageStrs.Count; j++)
            {
                // Same first-match rule as the text scan, applied to the sprite name.
                if (str.IndexOf(m_ImageStrs[j], System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    string info = GlobalFunc.GetPathFromRoot(superLabels[i].transform) + ": has\"" + m_ImageStrs[j] + "\"";
                    WriteLog(m_ImageFilePath, info);
                    break;
                }
            }
        }
        GlobalFunc.LogError("Finish-----------------------------------");
    }

    /// <summary>
    /// 把log写入文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="logContent"></param>
	void WriteLog(string path, string logContent)
	{
		// Opens the file, appends one line and closes it for each hit; the log folder must already
		// exist, or StreamWriter throws.
		using (StreamWriter write = new StreamWriter(path, true, GlobalDefine.DefaultEncoding))
		{
			write.WriteLine(logContent);
			write.Close();
		}
	}
}
