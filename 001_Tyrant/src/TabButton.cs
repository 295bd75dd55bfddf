/*
 * Marks a tab as selected or not: it shows or hides the tab's panel and, if the object has a
 * tk2dSprite, switches it to the on or off sprite named in its fields.
 */
using UnityEngine;

public class TabButton : MonoBehaviour {
	public string buttonID ;
	public GameObject tabPanel;
	public string buttonOnSprite;
	public string buttonOffSprite;

	
	public void setSelected(bool selected)
	{	
		tk2dSprite tkSprite = gameObject.GetComponent<tk2dSprite>();
		tabPanel.SetActive(selected);
		if(selected)
		{
			if(tkSprite)
			{
				tkSprite.spriteId = tkSprite.GetSpriteIdByName(buttonOnSprite);
			}
		}
		else
		{
			if(tkSprite)
			{
				tkSprite.spriteId = tkSprite.GetSpriteIdByName(buttonOffSprite);
			}	
		}
	}
}
