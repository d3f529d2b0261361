/*
 * Forwards animation events to the PBlockItem on this object or a parent, deleting it from its
 * slot or swapping it randomly.
 */
using UnityEngine;

//------------------------------------------------------------------------
public class PBlockItemAnimation : MonoBehaviour
{
    //! PBlockItem
    PBlockItem m_item;

    void Awake()
    {
        m_item = GetComponentInParent<PBlockItem>();
    }

    public void OnEndAnimationMatching()
    {
        if (null != m_item)
        {
			m_item.slot.DeleteItem(m_item.value, true, false);
        }
    }

	public void OnChangeItem()
	{
		if (null != m_item)
		{
			m_item.ChangeRandomItem();
		}
	}
}
