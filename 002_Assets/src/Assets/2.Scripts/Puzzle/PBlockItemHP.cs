//------------------------------------------------------------------------

using UnityEngine;

//------------------------------------------------------------------------
public class PBlockItemHP : MonoBehaviour
{
    /// <summary>
    /// Created lazily by the uiSliderHP getter and stays null until the first read.
    /// </summary>
    UISlider m_uiSliderHP;

    public UISlider uiSliderHP
    {
        get
        {
            if (null == m_uiSliderHP)
            {
                // On first access, loads and instantiates the HP bar prefab, parents it here with
                // identity local transform, and caches its UISlider for later reads.
                GameObject gameObject = Instantiate(Resources.Load("Prefabs/Puzzle/Zombie/Zombie Hp")) as GameObject;

                Transform transform = gameObject.transform;
                transform.parent = this.transform;
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
                
                m_uiSliderHP = gameObject.GetComponent<UISlider>();
            }
                
            return m_uiSliderHP; 
        }
    }

    public float hp
    {
        set
        {
            // Reading uiSliderHP builds the bar if needed, so the first hp assignment is what
            // makes the bar appear.
            if (null != uiSliderHP)
            {
                uiSliderHP.value = value;
            }
        }
    }
}
