/*
 * Brings the panel to the front and fills the text with the information tip. It then resizes the
 * content to the text's preferred height at a fixed width delta of −235.5 and shows it. Close
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InformationView : MonoBehaviour
{
     [SerializeField]
     private Text m_Text;

     [SerializeField]
     private RectTransform m_Content;  //富文本只有修改高度的时候需要同步修改一下content 因为刷新Text之后会立马给出高度
          
     public void ShowView()
     {
          transform.SetAsLastSibling();
          m_Text.text = SystemTips.GetInformationTip();
          m_Content.sizeDelta = new Vector2( -235.5f, m_Text.preferredHeight);
          SetViewVisible(true);  
     }

     public void OnCloseBtnClick()
     {
          SetViewVisible(false);
     }

     private void SetViewVisible(bool visible)
     {
          gameObject.SetActive(visible);
     }
}
