/*
 * Shows a heart fill level by scrolling a detail texture on two materials. A one-second step
 * effect plays whenever the level rises, and a full effect shows at 100.
 */
using UnityEngine;

public class TitleHeart : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer m_Mesh;

    [SerializeField]
    private GameObject m_FullEffect;

    [SerializeField]
    private GameObject m_StepEffect;

    private int m_Pecent;

    private float unit_y = 0.01f;

    private float emptyValue = 0.9f;

    public int Pecent { get { return m_Pecent; } }

    public void SetActive(bool active)
    {
        // Activation resets the highest-seen value to 0, and both effects are hidden in either
        // case.
        if( active )
            m_Pecent = 0;

        gameObject.SetActive( active );
        Reset();
    }

    public void SetPercent( int percent )
    {
        // The offset is 0.9 minus 0.01 per percent after clamping to 0 to 100: 0 gives 0.9, 50
        // gives 0.4 and 100 gives -0.1.
        int temp_value = Mathf.Clamp(percent, 0, 100);
        var value = emptyValue - unit_y*temp_value;
        m_Mesh.materials[0].SetTextureOffset("_DetailTex", new Vector2(0, value));
        m_Mesh.materials[1].SetTextureOffset("_DetailTex", new Vector2(0, value));
        if( temp_value == 100 )
        {
            m_FullEffect.SetActive( true ); 
        }

        // Only a rise above the highest value since activation triggers the step effect; equal or
        // lower values only move the texture.
        if( temp_value > m_Pecent )
        {
            m_Pecent = temp_value;
            ActiveStepEffect(); 
        }
    }

    private void ActiveStepEffect()
    {
        m_StepEffect.SetActive( true );
        Invoke("StopStepEffect", 1.0f);
    }

    private void Reset()
    {
        m_StepEffect.SetActive( false );
        m_FullEffect.SetActive(false);
    }

    private void StopStepEffect()
    {
        m_StepEffect.SetActive(false);
    }

    void Awake()
    {
        Reset();
    }
}
