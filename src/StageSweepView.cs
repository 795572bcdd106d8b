using UnityEngine;
using UnityEngine.UI;

public class StageSweepView : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
