/*
 * Spins its object every frame by m_RotateFactor degrees per second on each local Euler axis until
 * StopAutoRotate is called; no call restarts it.
 */
using UnityEngine;

/// <summary>
/// 管理角色展示时，自转
/// </summary>
public class AutoRotator : MonoBehaviour
{


    #region Members

    /// <summary>
    /// 旋转因子
    /// </summary>
    [SerializeField]
    private Vector3 m_RotateFactor;
    private bool m_bRotStoped = false;

    #endregion Members


    #region Monobehaviour

    void Update()
    {
        if(!m_bRotStoped)
        {
            //旋转角度
            Vector3 rotAngle = m_RotateFactor * Time.deltaTime;
            // Scaling by deltaTime makes the speed independent of frame rate; for example, a
            // factor of (0, 90, 0) at 60 frames per second adds 1.5 degrees about Y each frame.
            Vector3 rotCurAngle = this.transform.localRotation.eulerAngles;
            rotCurAngle += rotAngle;
            this.transform.localRotation = Quaternion.Euler(rotCurAngle);
        }     
    }

    #endregion Monobehaviour


    #region Public Functions

    /// <summary>
    /// 停止自动转动
    /// </summary>
    public void StopAutoRotate()
    {
        m_bRotStoped = true;
    }

    #endregion Public Functions
}
