/*
 * Tutorial scene component that holds the markers for the teacher and the two camera views. Each
 * instance registers itself as Current while it exists. Other code calls it to place the player
 * and teacher, and to switch the scene camera between the teacher view and the player view. The
 * teacher comes from NoviceTeachLogic.Instance, so these calls need LoadNovieTeach to have created
 * it.
 */
using UnityEngine;

using Protocols;

public class NoviceTeachScene : MonoBehaviour
{

    [SerializeField]
    private Transform m_TeacherPosition;

    [SerializeField]
    private Transform m_TeacherCameraPosition;

    [SerializeField]
    private Transform m_PlayerCameraPosition;

    private static NoviceTeachScene s_Current;

    public static NoviceTeachScene Current
    {
        get { return s_Current; }
    }

    void Awake()
    {
        s_Current = this;
    }

    void OnDestroy()
    {
        s_Current = null;
    }

    /// <summary>
    /// 玩家进入新手教学场景，设置位置
    /// </summary>
    public void PlayerEnterNoviceTeachScene()
    {
        // The player is placed at the first position of the first stand group in the current
        // scene.
        Transform playerPositon = MSceneBehaviour.Current.StandPlayerPosition[0].m_PlayerPosition[0];
        Transform trans = GamePlayer.MainPlayer.transform;
        trans.position = playerPositon.position;
        trans.rotation = playerPositon.rotation;

        trans = NoviceTeachLogic.Instance.Teacher.transform;
        trans.position = m_TeacherPosition.position;
        trans.rotation = m_TeacherPosition.rotation;
    }

    /// <summary>
    /// 教学者相机
    /// </summary>
    public void ShowTeacherCamera()
    {
        Transform trans = MSceneBehaviour.Current.CurSceneCamera.transform;
        // The camera is parented to the marker and its local transform is zeroed, so it copies the
        // marker's pose and follows it.
        trans.SetParent(m_TeacherCameraPosition);
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;

        trans = NoviceTeachLogic.Instance.Teacher.transform;
        trans.position = m_TeacherPosition.position;
        trans.rotation = m_TeacherPosition.rotation;
    }

    /// <summary>
    /// 玩家相机
    /// </summary>
    public void ShowPlayerCamera()
    {
        Transform trans = MSceneBehaviour.Current.CurSceneCamera.transform;
        trans.SetParent(m_PlayerCameraPosition);
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;

        trans = NoviceTeachLogic.Instance.Teacher.transform;
        // Moves the teacher far away rather than hiding it, so the teacher is out of the player's
        // view; ShowTeacherCamera places it back.
        trans.position = new Vector3(1000, 1000, 1000);
    }

	/// <summary>
	/// 开始赛段
	/// </summary>
	public void StartMatch()
	{
        MSceneBehaviour.Current.SceneCameraCtrl.ChangeState(ESceneCameraState.Random, 1);
	}
}
