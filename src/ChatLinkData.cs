/*
 * Builds and reads chat links of the form {type:Name|text:Label|data:Payload}, and measures or
 * flattens chat strings that mix plain text, #number# tokens and such links. GenLinkStr writes the
 * braced form, and Parse reads the part between the braces. GetShowLength and GetMomoMsg each scan
 * a message left to right and pass every brace-enclosed chunk to Parse. A chunk that parses is
 * taken as its Text, and one that does not is read as ordinary characters. JudgeGMCommand
 * separately tells whether a line matches one of a fixed set of slash commands.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

public class ChatLinkData
{
    /// <summary>
    /// Type, Text and DataStr have private setters, so they are filled only by Parse or CloneData,
    /// while callers set ShowText directly.
    /// </summary>
    public EChatLinkType Type { get; private set; }
    public string Text { get; private set; }
    public string DataStr { get; private set; }
    public string ShowText { get; set; }

    public ChatLinkData()
    {
    }

    // GM命令格式
    public static bool JudgeGMCommand(string str)
    {
        // Matching ignores case. For example "//ADDMONEY -5 2" passes, because the amount may be
        // negative and the last field must be 1, 2 or 3. The syncTime and partycom patterns and
        // the three StartsWith checks test only the start of the line, so they accept any trailing
        // text.
        if (Regex.IsMatch(str, "^//addmoney\\s-?\\d+\\s[123]$", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, "^//additem\\s\\d+\\s\\d+$", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, "^//addexp\\s\\d+$", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, "^//addpop\\s\\d+$", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, @"^//achieve\s\d+\s\d+$", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, @"^//au\s\d+\s\d+$", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, @"^//syncTime", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, @"^//addavy\s\d+$", RegexOptions.IgnoreCase)
            || Regex.IsMatch(str, @"^//partycom", RegexOptions.IgnoreCase)
            || str.ToLower() == "//additem all"
            || str.ToLower() == "//endwedding"
            || str.ToLower().StartsWith("//stagepass")
            || str.ToLower().StartsWith("//dailyquest")
            || str.ToLower().StartsWith("//endparty"))
        {
            return true;
        }

        return false;
    }

    // 计算文本（含LinkText，不含Link自身）长度
    public static int GetShowLength(string chatContent)
    {
        // Each #digits# token counts as one character and each parsable {…} link counts as the
        // length of its Text. Everything else counts as one, including a '#' or '{' that does not
        // open a valid token. For "ab#12#{type:DanceGroupCallOn|text:hi|data:7}" the result is 2 +
        // 1 + 2 = 5.
        int length = 0;
        int index = 0;
        while (index < chatContent.Length)
        {
            char c = chatContent[index];
            if (c == '#')
            {
                int end = chatContent.IndexOf('#', index + 1);
                int subId;
                // The text between the two '#' must pass Int32.TryParse. If "##" or "#ab#" fails,
                // only the first '#' is counted and scanning resumes after it, so the closing '#'
                // can open a new token.
                if (end != -1 && Int32.TryParse(chatContent.Substring(index + 1, end - index - 1), out subId))
                {
                    length++;
                    index = end + 1;
                }
                else
                {
                    length++;
                    index++;
                }
            }
            else if (c == '{')
            {
                int end = chatContent.IndexOf('}', index + 1);
                if (end != -1)
                {
                    string s = chatContent.Substring(index + 1, end - index - 1);
                    // Parse is given the content without braces. A link that fails to parse, or a
                    // '{' with no later '}', counts as the '{' alone.
                    ChatLinkData data = ChatLinkData.Parse(s);
                    if (data != null)
                    {
                        s = data.Text;
                        length += s.Length;
                        index = end + 1;
                    }
                    else
                    {
                        length++;
                        index++;
                    }
                }
                else
                {
                    length++;
                    index++;
                }
            }
            else
            {
                length++;
                index++;
            }
        }
        return length;
    }

    public static string GenLinkStr(EChatLinkType type, string text, string dataStr)
    {
        // The braces are added here, and Parse expects them stripped. For example
        // (DanceGroupCallOn, "hi", "7") gives "{type:DanceGroupCallOn|text:hi|data:7}". Nothing is
        // escaped: a ':' inside text makes Parse return null, and a '|' inside text makes it keep
        // only the part before the '|'.
        StringBuilder sb = new StringBuilder('{'.ToString());
        sb.Append("type:");
        sb.Append(type.ToString());
        sb.Append("|text:");
        sb.Append(text);
        sb.Append("|data:");
        sb.Append(dataStr);
        sb.Append('}');
        return sb.ToString();
    }

    public static ChatLinkData Parse(string linkStr)
    {
        // The type and text segments must each split on ':' into exactly two parts under the exact
        // lowercase keys. The type must name an EChatLinkType member exactly.
        // "type:DanceGroupCallOn|text:hi" yields Text "hi" and a null DataStr, and a missing or
        // malformed data segment is ignored rather than rejected.
        string[] typeArr = linkStr.Split('|');
        if (typeArr.Length > 1)
        {
            string[] arr = typeArr[0].Split(':');
            if (arr.Length == 2 && arr[0] == "type")
            {
                if (System.Enum.IsDefined(typeof(EChatLinkType), arr[1]))
                {
                    ChatLinkData ld = new ChatLinkData();
                    ld.Type = (EChatLinkType)System.Enum.Parse(typeof(EChatLinkType), arr[1]);

                    arr = typeArr[1].Split(':');
                    if (arr.Length == 2 && arr[0] == "text")
                    {
                        ld.Text = arr[1];
                        if (typeArr.Length > 2)
                        {
                            arr = typeArr[2].Split(':');
                            if (arr.Length == 2 && arr[0] == "data")
                            {
                                ld.DataStr = arr[1];
                            }
                        }

                        return ld;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 获取魔魔通显示的信息
    /// </summary>
    public static string GetMomoMsg(string chatContent)
    {
        // Uses the same scan as GetShowLength but builds a string: a #digits# token becomes "*", a
        // parsable link becomes its Text, and other characters are copied.
        // "hi#3#{type:DanceGroupCallOn|text:go|data:1}" returns "hi*go".
        StringBuilder sb = new StringBuilder();
        int index = 0;
        while (index < chatContent.Length)
        {
            char c = chatContent[index];
            if (c == '#')
            {
                int end = chatContent.IndexOf('#', index + 1);
                int subId;
                if (end != -1 && Int32.TryParse(chatContent.Substring(index + 1, end - index - 1), out subId))
                {
                    sb.Append("*");
                    index = end + 1;
                }
                else
                {
                    sb.Append(chatContent[index]);
                    index++;
                }
            }
            else if (c == '{')
            {
                int end = chatContent.IndexOf('}', index + 1);
                if (end != -1)
                {
                    string s = chatContent.Substring(index + 1, end - index - 1);
                    ChatLinkData data = ChatLinkData.Parse(s);
                    if (data != null)
                    {
                        sb.Append(data.Text);
                        index = end + 1;
                    }
                    else
                    {
                        sb.Append(chatContent[index]);
                        index++;
                    }
                }
                else
                {
                    sb.Append(chatContent[index]);
                    index++;
                }
            }
            else
            {
                sb.Append(chatContent[index]);
                index++;
            }
        }
        return sb.ToString();
    }

    public void ParseDataStr(string dataStr)
    {
        
    }

    public ChatLinkData CloneData()
    {
        ChatLinkData newData = new ChatLinkData();
        newData.Type = this.Type;
        newData.Text = this.Text;
        newData.DataStr = this.DataStr;
        newData.ShowText = this.ShowText;
        return newData;
    }
}
