/*
 * Builds a dictionary of tip texts by parsing an embedded key=value text, one entry per line,
 * trimming whitespace around keys and values.
 */
using System;
using System.Collections.Generic;
public class TipsCode
{
    public static Dictionary<string, string> GetDramaTips()
    {
        var manualGuide = new Dictionary<string, string>();
        
        var trimChars = new char[]{' ', '\r', '\n', '\t'};
		
		var strTxt = @"Manual_SummarizeFailureTip=代跳任务被其他玩家抢先一步完成";

		// Lines split on CRLF only; empty lines are dropped, and a line without an equals sign is
		// skipped.
		var strArrTxt = strTxt.Split(new string[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
		char[] splitChars = new char[] {' ', '\t'};
		char[] splitResultChars = new char[] {' ', '\r','\n', '\t'};
		
		for (int i = 0; i < strArrTxt.Length; i++)
	    {
	        var splitTxt = strArrTxt[i].Trim(trimChars);
	        
	        // Only the first equals sign splits, so a value may itself contain equals signs.
	        var index = splitTxt.IndexOf("=");
	        if (index != -1)
	        {
	            var key = splitTxt.Substring(0, index);
	            key = key.TrimEnd(splitResultChars);
	            key = key.TrimStart(splitChars);
	            
	            var value = splitTxt.Substring(index+1);
	            value = value.TrimEnd(splitResultChars);
	            value = value.TrimStart(splitChars);
	            
	            // On a duplicate key the first value wins; {#n} markers become newlines.
	            if (!manualGuide.ContainsKey(key))
	            {
                    value = value.Replace(@"{#n}", "\n");
    	            manualGuide.Add(key, value);
	            }
	        }
	    }
	    

        return manualGuide;
    }
}
