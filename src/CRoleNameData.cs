using System.Collections.Generic;
using Protocols;
using StaticData;

/// <summary>
/// Random role names for the create-role window: a family name and a given name of the chosen
/// sex, from the role-name tables.
/// </summary>
public class CRoleNameData
{
    private static CRoleNameData s_Instance = null;

    public static CRoleNameData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new CRoleNameData();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Tries a few draws for a name of at most maxCharCount characters that differs from curName;
    /// returns an empty string when the tables hold none.
    /// </summary>
    public string GetRandomName(ESex sex, string curName, int maxCharCount)
    {
        List<string> familyNames = new List<string>();
        foreach (FamilyName name in StaticDataVisitor.Instance.GetDataEnumerator<FamilyName>())
        {
            familyNames.Add(name.Name);
        }
        List<string> givenNames = new List<string>();
        if (sex == ESex.Male)
        {
            foreach (MaleName name in StaticDataVisitor.Instance.GetDataEnumerator<MaleName>())
            {
                givenNames.Add(name.Name);
            }
        }
        else
        {
            foreach (FemaleName name in StaticDataVisitor.Instance.GetDataEnumerator<FemaleName>())
            {
                givenNames.Add(name.Name);
            }
        }
        if (givenNames.Count == 0)
        {
            return string.Empty;
        }

        string result = string.Empty;
        for (int i = 0; i < 20; i++)
        {
            string family = familyNames.Count > 0 ? familyNames[UnityEngine.Random.Range(0, familyNames.Count)] : string.Empty;
            string candidate = family + givenNames[UnityEngine.Random.Range(0, givenNames.Count)];
            if (candidate.Length <= maxCharCount && candidate != curName)
            {
                return candidate;
            }
            result = candidate;
        }
        return result;
    }
}
