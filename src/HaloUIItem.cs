/*
 * Shows one halo entry in the try-on list and passes its clicks to the TryOnHaloView set through
 * Atach, which must be called before any button is pressed. Init fills the name, level sprite,
 * gorgeous value and max-level tag from a ProduceItemConf and stores that conf.
 * ChangeHightLightState then toggles the selection image and the build, try-off and try-on buttons
 * by comparing the stored conf's ItemId with the selected id. The build button hands the stored
 * conf to the view's build box.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 光环皮肤控件
/// </summary>
public class HaloUIItem : CommonItemBase
{
    [SerializeField]
    private GameObject m_BuildBtn;

    [SerializeField]
    private GameObject m_TryOffBtn;

    [SerializeField]
    private GameObject m_TryOnBtn;

    [SerializeField]
    private Text m_ItemName;

    [SerializeField]
    private GameObject m_SelectImg;

    [SerializeField]
    private Image m_LevelImg;

    [SerializeField]
    private Sprite[] m_LevelSprites;

    [SerializeField]
    private GameObject m_MaxLevelTag;

    [SerializeField]
    private Text m_Gorgeous;

    /// <summary>
    /// Set only by Atach; every click handler dereferences it.
    /// </summary>
    private TryOnHaloView m_TryOnHaloView;

    private StaticData.ProduceItemConf m_MyHalos;
    public StaticData.ProduceItemConf Conf
    {
        get { return m_MyHalos; }
    }

    public void Atach(TryOnHaloView tryHaloView)
    {
        m_TryOnHaloView = tryHaloView;
    }

    public void ChangeHightLightState(int targetId)
    {
        if (m_MyHalos != null &&  m_MyHalos.ItemId ==targetId )
        {
            if (this.ItemStaticData != null)
            {
                m_SelectImg.SetActive(true);
                // Build is offered up to level 3 unless the max tag is showing; e.g. a level 3
                // halo the player owns gets the tag in Init and so gets no build button here.
                m_BuildBtn.SetActive(m_MyHalos.GoodsLevel <=3 && !m_MaxLevelTag.activeSelf);
                m_TryOffBtn.SetActive(true);
                m_TryOnBtn.SetActive(false);
            }
        }
        else
        {
            m_SelectImg.SetActive(false);
            m_BuildBtn.SetActive(false);
            m_TryOffBtn.SetActive(false);

            m_TryOnBtn.SetActive(true);
        }
    }

    public void SetMaxTag(bool visibel)
    {
        m_MaxLevelTag.SetActive(visibel);
        if (visibel)
        {
            m_BuildBtn.gameObject.SetActive(false);
        }

    }

    public void Init(StaticData.ProduceItemConf conf)
    {
        m_MaxLevelTag.SetActive(conf.GoodsLevel >= 3 && ItemBagLogic.Instance.GetItemCount(conf.ItemId)>0);
     
        base.InitItem(conf.ItemId, false, false);
        m_ItemName.text = this.ItemStaticData == null ? string.Empty : this.ItemStaticData.Name;
        m_BuildBtn.SetActive(false);

        m_MyHalos = conf;
        // Levels are 1-based: level 1 uses m_LevelSprites[0], while a level of 0 or one above the
        // sprite count clears the sprite.
        if (conf.GoodsLevel >= 1 && conf.GoodsLevel <= m_LevelSprites.Length)
        {
            m_LevelImg.sprite = m_LevelSprites[conf.GoodsLevel - 1];
        }
        else
        {
            m_LevelImg.sprite = null;
        }

        var gorgeous = BuildLogic.Instance.GetHaloCorgeousByItemId(conf.ItemId);
        if (m_Gorgeous!= null&&gorgeous!=null)
        {
            m_Gorgeous.text = gorgeous.Gorgeous.ToString();
        }
        else
        {
          m_Gorgeous.text = "0";
        }
    }

    public void OnClick()
    {
        m_TryOnHaloView.SelectHaloItem(this);
    }

    public void OnClickTryOffBtn()
    {
        m_TryOnHaloView.OnTryOffCloth(this.ItemStaticData);
    }

    public void OnClickBuild()
    {
        m_TryOnHaloView.OpenBuildBox(m_MyHalos);
    }
}
