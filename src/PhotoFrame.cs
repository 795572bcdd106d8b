/*
 * Captures the scene camera into a texture and shows it as a photo with save and share buttons.
 * SetViewVisible(true) starts CaptureScreen, which fills m_Texture and then reveals the content.
 * Save and share write the image at most once per capture, guarded by m_HasSave, and
 * SetViewVisible(false) destroys the texture.
 */
using UnityEngine;
using System.Collections;

public class PhotoFrame : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.RawImage m_Photo;
    [SerializeField]
    private GameObject m_Content;

    [SerializeField]
    private GameObject m_SavePathObj;

    [SerializeField]
    private UnityEngine.UI.Text m_PathText;

    [SerializeField]
    private UnityEngine.UI.Image m_PathBg;

    /// <summary>
    /// Owned by this component: created for each capture and destroyed when the view is hidden.
    /// </summary>
    private Texture2D m_Texture;

    private bool m_HasSave = false;

    public void SetViewVisible(bool isVisible)
    {
        if (isVisible)
        {
            this.gameObject.SetActive(true);
            m_Content.SetActive(false);
            m_SavePathObj.SetActive(false);
            // Resetting the save flag lets the new capture be saved. The content stays hidden
            // until the coroutine assigns the photo.
            m_HasSave = false;
            StartCoroutine(CaptureScreen());
        }
        else
        {
            if (m_Texture != null)
            {
                Destroy(m_Texture);
                m_Texture = null;
            }
            m_Content.SetActive(false);
        }
    }

    public void OnClickSaveButton()
    {
        if(m_Texture != null)
        {
            if (!m_HasSave)
            {
                CaptureData.capturedata.SaveImage(m_Texture);
                m_HasSave = true;
            }
            
            m_SavePathObj.SetActive(true);
            m_PathText.text = CaptureData.capturedata.GetRelativePath();
            Vector2 size = m_PathBg.GetComponent<RectTransform>().sizeDelta;
            // Sets the path background to the text's preferred height so a long relative path
            // fits; the width is left unchanged.
            size.y = m_PathText.preferredHeight;
            m_PathBg.GetComponent<RectTransform>().sizeDelta = size;
        }
    }

    public void OnClickShareButton()
    {
        // Sharing saves the image first if this capture has not been saved, then opens the share
        // UI in photo mode.
        if (m_Texture != null && !m_HasSave)
        {
            CaptureData.capturedata.SaveImage(m_Texture);
            m_HasSave = true;
        }
        ShareLogic.Instance.EPShareType = Protocols.EPlayerShareType.None;
        CommonUI.Instance.ShareControl.ShowUI(null, EShareType.SharePhoto, true);
    }

    public void OnClickCloseButton()
    {
        SetViewVisible(false);
    }

    private IEnumerator CaptureScreen()
    {
        // Renders into a screen-sized RenderTexture with a 24-bit depth buffer. ReadPixels copies
        // from the active RenderTexture, so it must run while rt is active.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        RenderTexture.active = rt;
        Camera cam = MSceneBehaviour.Current.CurSceneCamera;
        cam.targetTexture = rt;
        cam.Render();
        m_Texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        m_Texture.ReadPixels(rect, 0, 0);
        m_Texture.Apply();

        // Resets the camera target and the active RenderTexture before rt is released and
        // destroyed, so the camera renders to the screen again.
        cam.targetTexture = null;
        RenderTexture.active = null;
        rt.Release();
        Destroy(rt);

        // The photo appears only after the end of the frame, once the texture data has been
        // applied.
        yield return new WaitForEndOfFrame();

        m_Photo.texture = m_Texture;
        m_Content.SetActive(true);
    }

}
