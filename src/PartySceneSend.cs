using StaticData;
using UnityEngine;

/// <summary>
/// 拉燷场景移动礼物，
/// </summary>
public class PartySceneSend : MonoBehaviour {
 
    // Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

 
}
