/*
 * Keeps references to parts of the world map: all child scroll views, the first object panel with
 * clearObject set, and the desert background, all found in Awake. The ground sprite is looked up
 * on first access.
 */
using UnityEngine;


public class PUIWorldmap : MonoBehaviour
{
	private UISprite m_uiSpriteGround;

	public UIScrollView[] uiScrollViews { get; private set; }
	public PUIWorldMapObjPanel uiWorldMapObjPanel { get; private set; }
	public Transform tmBG { get; private set; }
	public int themeIndex // 현재 Theme 위치
	{
		get
		{
			Transform parentTrans = transform.Find("Panel_LevelNode/Location");
			// Drops the first five characters of the first child's name, so "xxxxx12" parses to
			// 12.
			string const_themeName = parentTrans.GetChild(0).name.Remove(0, 5);
			return GValueParse.IntParse(const_themeName);   
		}
	}

	public int groundHeightInit { get; private set; }
	public UISprite uiSpriteGround  // Green Land Sprite
	{
		get
		{
			if( null == m_uiSpriteGround )
			{
				Transform tmGround = transform.Find( "Panel_BG/Bg/Ground (Green)/Sprite (Green Land)" );
				if( null != tmGround )
				{
					m_uiSpriteGround = tmGround.GetComponent<UISprite>();
					// groundHeightInit stays 0 until uiSpriteGround is first read and the sprite
					// is found.
					groundHeightInit = m_uiSpriteGround.height;
				}
			}
			return m_uiSpriteGround;
		}
	}

	private void Awake()
	{
		PUIWorldMapObjPanel[] uiWorldMapObjPanelArray = GetComponentsInChildren<PUIWorldMapObjPanel>();
		uiScrollViews = GetComponentsInChildren<UIScrollView>();

		tmBG = transform.Find("Panel_BG/Bg/Sprite (Desert)");

		for (int i = 0; i < uiWorldMapObjPanelArray.Length; ++i)
		{
			if (uiWorldMapObjPanelArray[i].clearObject)
			{
				uiWorldMapObjPanel = uiWorldMapObjPanelArray[i];
				break;
			}
		}
	}
}
