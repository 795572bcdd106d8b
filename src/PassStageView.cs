/*
 * An empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class PassStageView : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
