using UnityEngine;

/// <summary>
/// The team choice panel of a dance room, opened by the team button.
/// </summary>
public class TeamBtnsView : MonoBehaviour
{
    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
