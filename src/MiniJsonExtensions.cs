/*
 * Extension methods that wrap MiniJSON encoding and decoding for Hashtables, string dictionaries
 * and JSON strings.
 */
using System.Collections;
using System.Collections.Generic;



public static class MiniJsonExtensions
{
	public static string toJson( this Hashtable obj )
  {
  return MiniJSON.jsonEncode( obj );
  }

  public static string toJson( this Dictionary<string,string> obj )
  {
    return MiniJSON.jsonEncode(obj);
  }

  /// <summary>
  /// The as-casts here and below give null when the decoded value is of another type.
  /// </summary>
  public static ArrayList arrayListFromJson( this string json )
  {
  	return MiniJSON.jsonDecode( json ) as ArrayList;
  }

  public static Hashtable hashtableFromJson( this string json )
  {
  	return MiniJSON.jsonDecode( json ) as Hashtable;
  }
}
