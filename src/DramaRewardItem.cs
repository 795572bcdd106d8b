/*
 * Component whose Start and Update bodies are empty; it holds no state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DramaRewardItem : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
