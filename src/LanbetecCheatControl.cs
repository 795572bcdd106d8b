/*
 * Loads every LanbetecCheat config row once into a dictionary keyed by name. For each key it then
 * answers two questions: whether a UI tweak is switched on for the current environment and dance
 * mode, and which random offset, rotation, colour or sprite to use. Config strings are split first
 * on '|' into entries and then on ',' into numbers or names. Random rotation, colour and sprite
 * results are cached per key, so elements sharing a key see the same value until ChangeMode,
 * ChangeEnv or ChangeSection really changes state and clears the caches. The instance is found in
 * the scene or created on demand, and it survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using StaticData;
using Protocols;
using UnityEngine.UI;

/// <summary>
/// Chooses randomised per-element UI tweaks (offset, rotation, colour, sprite) from the LanbetecCheat
/// config. Each is switched by venue and dance mode.
/// </summary>
public class LanbetecCheatControl : MonoBehaviour
{
    /// <summary>
    /// Makes Init idempotent, so the config is read only once even when both Awake and an explicit
    /// Init call run.
    /// </summary>
    private bool inited = false;

    /// <summary>
    /// Filled once by InitConfig and never cleared; the three caches below are cleared instead.
    /// </summary>
    private Dictionary<string, LanbetecCheatStaticData> m_confDic = new Dictionary<string, LanbetecCheatStaticData>();

    /// <summary>
    /// Separates values inside one entry, such as the components of a vector or colour, or an atlas
    /// path and an icon name.
    /// </summary>
    private const char charSep1 = ',';
    /// <summary>
    /// Separates entries, such as the two bounds of a range or one switch flag from the next.
    /// </summary>
    private const char charSep2 = '|';

    /// <summary>
    /// Chosen pair of atlas path and icon name per key; the pair may be null when the row has fewer
    /// than two items, and that null is cached too.
    /// </summary>
    private Dictionary<string, string[]> cacheSpritePath = new Dictionary<string, string[]>();
    //key, Vector3
    private Dictionary<string, Vector3> cacheVectors = new Dictionary<string, Vector3>();
    //key, Color
    private Dictionary<string, Color> cacheColors = new Dictionary<string, Color>();

    /// <summary>
    /// Starts at -1, so the first ChangeSection call with any other number clears the caches.
    /// </summary>
    private int m_CurrentSection = -1;
    private EDanceMode m_CurrentMode = EDanceMode.Audition;
    /// <summary>
    /// Holds the enum's default value until ChangeEnv maps a location to it.
    /// </summary>
    private EEnvType m_CurrentEnv;

    private static LanbetecCheatControl _instance;
    /// <summary>
    /// Looks for an existing component first, and only if none is found creates a GameObject kept
    /// across scene loads. AddComponent runs Awake on that object, which loads the config.
    /// </summary>
    public static LanbetecCheatControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LanbetecCheatControl)) as LanbetecCheatControl;
                if (_instance == null)
                {
                    GameObject go = new GameObject("LanbetecCheatControl");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<LanbetecCheatControl>();
                }
            }

            return _instance;
        }

    }
    void Awake()
    {
        Init();
    }

    public void Init()
    {
        if (inited)
            return;
        inited = true;
        InitConfig();
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated name, so row names must be unique. Rows that are null or
    /// have an empty name are skipped.
    /// </summary>
    void InitConfig()
    {
        var iter = StaticDataVisitor.Instance.GetDataEnumerator<LanbetecCheatStaticData>();
        var iterator = iter.GetEnumerator();
        while (iterator.MoveNext())
        {
            var data = iterator.Current;
            if (data != null && !string.IsNullOrEmpty(data.name))
            {
                m_confDic.Add(data.name, data);
            }
        }
    }

    /// <summary>
    /// Keeps only the pieces that parse as floats, so "1,x,3" yields [1, 3] and the values after a
    /// bad piece move down one index.
    /// </summary>
    private List<float> ParseValue(string content)
    {
        string[] stringArray = content.Split(charSep1);
        List<float> rst = new List<float>();
        float number;
        for (int i = 0; i < stringArray.Length; i++)
        {
            if (float.TryParse(stringArray[i], out number))
            {
                rst.Add(number);
            }
        }
        return rst;
    }

    /// <summary>
    /// Split always returns at least one piece, so the result has one Vector3 per '|' entry and is
    /// never empty. For example "10,20|30,40" gives (10,20,0) and (30,40,0).
    /// </summary>
    private Vector3[] ParseVertor3Array(string content)
    {
        List<Vector3> rst = new List<Vector3>();
        string[] entries = content.Split(charSep2);
        for (int i = 0; i < entries.Length; i++)
        {
            rst.Add(ParseVertor3(entries[i]));
        }
        return rst.ToArray();
    }

    /// <summary>
    /// Components are read by position. Missing or unparsable parts stay 0 and parts after the
    /// third are ignored, so "5,,7" gives (5,0,7).
    /// </summary>
    private Vector3 ParseVertor3(string content)
    {
        string[] parts = content.Split(charSep1);
        Vector3 v3 = Vector3.zero;
        float value;
        for (int i = 0; i < parts.Length; i++)
        {
            if (float.TryParse(parts[i], out value))
            {
                if (i == 0)
                    v3.x = value;
                if (i == 1)
                    v3.y = value;
                if (i == 2)
                    v3.z = value;
            }
        }
        return v3;
    }

    private Color[] ParseColorArray(string content)
    {
        List<Color> rst = new List<Color>();
        string[] entries = content.Split(charSep2);
        for (int i = 0; i < entries.Length; i++)
        {
            rst.Add(ParseColor(entries[i]));
        }
        return rst.ToArray();
    }

    /// <summary>
    /// Starts from white, so a missing or unparsable channel stays 1. Values are kept on the 0–255
    /// scale that GetColor divides by 255.
    /// </summary>
    private Color ParseColor(string content)
    {
        string[] parts = content.Split(charSep1);
        Color c = Color.white;
        float value;
        for (int i = 0; i < parts.Length; i++)
        {
            if (float.TryParse(parts[i], out value))
            {
                if (i == 0)
                    c.r = value;
                if (i == 1)
                    c.g = value;
                if (i == 2)
                    c.b = value;
                if (i == 3)
                    c.a = value;
            }
        }
        return c;
    }

    /// <summary>
    /// Flattens every group into one list that GetRandomSprite reads in pairs, so "a,b|c,d" becomes
    /// [a, b, c, d]. The '|' grouping only splits the text.
    /// </summary>
    private string[] ParseSpritePath(string content)
    {
        if (string.IsNullOrEmpty(content))
            return null;
        List<string> rst = new List<string>();
        string[] groups = content.Split(charSep2);
        foreach (var p in groups)
        {
            string[] groupItems = p.Split(charSep1);
            for (int i = 0; i < groupItems.Length; i++)
            {
                rst.Add(groupItems[i]);
            }
        }      
        return rst.ToArray();
    }

    /// <summary>
    /// One flag per '|' entry: 1 means true and any other integer means false. Non-integers are
    /// dropped, which moves the later flags down one index. For example "1|0|1" gives [true, false,
    /// true].
    /// </summary>
    private bool[] ParseSwitch(string content)
    {
        if (string.IsNullOrEmpty(content))
            return null;
        string[] entries = content.Split(charSep2);
        List<bool> result = new List<bool>();
        int temp = 0;
        for (int i = 0; i < entries.Length; i++)
        {
            if (int.TryParse(entries[i], out temp))
            {
                result.Add(temp == 1 ? true : false);
            }
        }
        return result.ToArray();
    }

    public void ChangeMode(EDanceMode mode)
    {
        // Clears only on a real change, so repeated calls with the same mode keep the values
        // already drawn.
        if (m_CurrentMode != mode)
        {
            m_CurrentMode = mode;
            ClearData();
        }
    }

    public void ChangeEnv(EPlayerLocation playerLocation)
    {
        // GUILDBOSSLOBBY and unlisted locations keep the current environment and therefore leave
        // the caches untouched.
        EEnvType newEnv = m_CurrentEnv;
        switch (playerLocation)
        {            
            case EPlayerLocation.DANCESCENE:
                newEnv = EEnvType.room;
                break;
            case EPlayerLocation.GUILDBOSSSTAGE:
                newEnv = EEnvType.wutuanboss;
                break;
            case EPlayerLocation.GBSCENE:
                newEnv = EEnvType.wutuanzhan;
                break;
            case EPlayerLocation.DRAMASTAGE:
                newEnv = EEnvType.juben;
                break;
            case EPlayerLocation.GUILDBOSSLOBBY:
                break;
            default:
                break;
        }
        if(m_CurrentEnv!= newEnv){
            m_CurrentEnv = newEnv;
            ClearData();
        }
    }

    private void ClearData()
    {
        // Drops only the random choices; the config rows stay loaded.
        cacheSpritePath.Clear();
        cacheVectors.Clear();
        cacheColors.Clear();
    }

    #region 核心
    /// <summary>
    /// 功能生效总开关
    /// </summary>
    public bool IsApply(string key)
    {
        return IsApply(key, m_CurrentEnv, m_CurrentMode);
    }

    /// <summary>
    /// A key applies only if four checks pass: its row exists, the global "EnvApply" row enables
    /// env, the row's envApply flag at (int)env is true, and its modeApply flag at (int)mode - 1 is
    /// true. A missing or too-short flag list counts as off. Both lists are parsed again on every
    /// call.
    /// </summary>
    public bool IsApply(string key, EEnvType env, EDanceMode mode)
    {
        if (!m_confDic.ContainsKey(key))
        {
            return false;
        }
        if (!IsEnvApply(env))
        {
            return false;
        }
        LanbetecCheatStaticData data = m_confDic[key];
        bool[] envApply = ParseSwitch(data.envApply);
        if (envApply == null || envApply.Length <= (int)env)
        {
            return false;
        }
        bool[] modeApply = ParseSwitch(data.modeApply);
        if (modeApply == null || modeApply.Length <= (int)mode-1)
        {
            return false;
        }
        // Example: envApply "0|1" with env value 1, and modeApply "1|1|0" with mode value 2. Both
        // envApply[1] and modeApply[1] are true, so the key applies.
        return (envApply[(int)env] && modeApply[(int)mode-1]);
    }

    /// <summary>
    /// The val column of the "EnvApply" row gives one flag per environment. Without that row,
    /// IsApply returns false for every key.
    /// </summary>
    public bool IsEnvApply(EEnvType env)
    {
        string key = "EnvApply";
        
        if (!m_confDic.ContainsKey(key))
        {
            return false;
        }
        bool[] envApply = ParseSwitch(m_confDic[key].val);
        if (envApply == null || envApply.Length <= (int)env)
        {
            return false;
        }
        return envApply[(int)env];
    }

    /// <summary>
    /// Vector3各分量取范围内随机值
    /// </summary>
    public Vector3 GetRandomVector3(Vector3[] array)
    {
        // The Unity global random is reseeded from the clock on every call.
        if (array == null)
            return Vector3.zero;
        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
        // One entry gives a symmetric range per axis: (10,0,5) yields x in [-10,10], y = 0 and z
        // in [-5,5]. With two or more entries the first two are the per-axis bounds and the rest
        // are ignored. An empty array gives zero.
        if (array.Length == 1)
        {
            return new Vector3(UnityEngine.Random.Range(-array[0].x, array[0].x), UnityEngine.Random.Range(-array[0].y, array[0].y), UnityEngine.Random.Range(-array[0].z, array[0].z));
        }
        else if (array.Length >= 2)
        {
            return new Vector3(UnityEngine.Random.Range(array[0].x, array[1].x), UnityEngine.Random.Range(array[0].y, array[1].y), UnityEngine.Random.Range(array[0].z, array[1].z));
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// 取缓存的Vector3
    /// </summary>
    public Vector3 GetCacheVector3(string key, Vector3[] array)
    {
        // The first call per key draws a value and stores it, and later calls return it until
        // ClearData. This is why every element sharing a key rotates the same way.
        if (cacheVectors.ContainsKey(key))
        {
            return cacheVectors[key];
        }
        else
        {
            // A null array returns zero without caching, so a later call that brings a real array
            // can still draw.
            if (array == null)
                return Vector3.zero;
            Vector3 rst = GetRandomVector3(array);
            cacheVectors.Add(key, rst);
            return rst;
        }
    }

    #endregion

    #region setting parse
    /// <summary>
    /// 取Vector3Array
    /// </summary>
    public Vector3[] GetVector3Array(string key)
    {
        // Parses on every call without caching. Returns null when the row is missing or its val is
        // empty.
        LanbetecCheatStaticData conf = GetConfByName(key);
        if (conf == null)
        {
            return null;
        }
        if (string.IsNullOrEmpty(conf.val))
        {
            return null;
        }
        else
        {
            return ParseVertor3Array(conf.val);
        }
    }

    /// <summary>
    /// 取颜色
    /// </summary>
    public Color GetColor(string key)
    {
        // A missing row or empty val returns white without caching, so the row is looked up again
        // on the next call.
        if (cacheColors.ContainsKey(key))
        {
            return cacheColors[key];
        }
        else
        {
            LanbetecCheatStaticData conf = GetConfByName(key);
            if (conf == null)
            {
                return Color.white;
            }
            if (string.IsNullOrEmpty(conf.val))
            {
                return Color.white;
            }
            Color[] result = ParseColorArray(conf.val);
            UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
            Color c = Color.white;
            if (result.Length == 0)
            {
                return c;
            }
            else if (result.Length == 1)
            {
                // With one entry, each channel is drawn between its configured value and 255, then
                // divided by 255. For example r = 128 gives a red value in about [0.50, 1].
                c = new Color(UnityEngine.Random.Range(result[0].r, 255)/255f, UnityEngine.Random.Range(result[0].g, 255)/255f, UnityEngine.Random.Range(result[0].b, 255) / 255f, UnityEngine.Random.Range(result[0].a, 255) / 255f);
            }
            else if (result.Length >= 2)
            {
                // With two or more entries, the first two are per-channel bounds on the 0–255
                // scale; later entries are ignored.
                c = new Color(UnityEngine.Random.Range(result[0].r, result[1].r) / 255f, UnityEngine.Random.Range(result[0].g, result[1].g) / 255f, UnityEngine.Random.Range(result[0].b, result[1].b) / 255f, UnityEngine.Random.Range(result[0].a, result[1].a) / 255f);
            }
            cacheColors.Add(key, c);
            return c;
        }
    }

    public string[] GetSpritePath(string key)
    {
        // The cached value may be null. In that case callers keep getting null without reparsing
        // until ClearData.
        if (cacheSpritePath.ContainsKey(key))
        {
            return cacheSpritePath[key];
        }
        else
        {
            LanbetecCheatStaticData conf = GetConfByName(key);
            if (conf == null)
            {
                // A missing row returns null without caching.
                return null;
            }
            string[] items = ParseSpritePath(conf.val);
            string[] rst = GetRandomSprite(items);
            cacheSpritePath.Add(key, rst);
            return rst;
        }
    }

    /// <summary>
    /// Items are read as pairs of atlas path and icon name, and one pair is chosen uniformly.
    /// Integer Range excludes n. With five items, n = 2, so index 0 or 1 picks items (0,1) or
    /// (2,3), and the fifth item is never used.
    /// </summary>
    private string[] GetRandomSprite(string[] items)
    {
        if (items == null || items.Length < 2)
        {
            return null;
        }
        string[] res = new string[2];
        int n = items.Length / 2;
        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
        int index = UnityEngine.Random.Range(0, n);
        res[0] = items[index * 2];
        res[1] = items[index * 2 + 1];
        return res;
    }
    #endregion

    /// <summary>
    /// 切换重新取数值
    /// </summary>
    public void ChangeSection(int nSectionNum)
    {
        // A different section number clears every cache, so the next lookups draw fresh values.
        if (nSectionNum != m_CurrentSection)
        {
            m_CurrentSection = nSectionNum;
            ClearData();
        }
    }

    private LanbetecCheatStaticData GetConfByName(string key)
    {
        if (m_confDic.ContainsKey(key))
        {
            return m_confDic[key];
        }
        return null;
    }
} 
