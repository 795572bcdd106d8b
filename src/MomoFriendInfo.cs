/*
 * Plain record of one friend's profile fields; distance starts at -1.
 */
using UnityEngine;
using Protocols;

public class MomoFriendInfo 
{
	public string name;
	public ESex sex;
	public string momoId;	
	public string distanceTimeString;
	public float distance = -1f;
	public bool isAuthorized;
	public string headUrl;
}
