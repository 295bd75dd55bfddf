/*
 * One selectable War Bond offer in the store. Refresh keeps the offer and fills its amount and
 * price labels, Select and Deselect swap the background sprite and show or hide the check mark,
 * and a tap broadcasts the kept offer as STORE_WB_ITEM_SELECTED.
 */
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Store/Buy War Bond Item")]
public class BuyWarBondItem : MonoBehaviour 
{
	public tk2dSprite CheckMark;
	public tk2dTextMesh WarBondAmount;
	public tk2dTextMesh WarBondCost;
			
	public string BGSpriteName;
	public string BGSelectedSpriteName;
	
	public AudioClip TappedSound;
	
	protected tk2dSprite _background;
	
	WarBondData _wbData;
	
	public WarBondData WBData
	{
		get {
			return _wbData;
		}
	}
				
	void Awake()
	{
		// The background sprite must sit on this same GameObject, because Select and Deselect swap
		// it.
		_background = gameObject.GetComponent<tk2dSprite>();
	}
	
	void Start () 
	{
	
	}
	
	public void Refresh(WarBondData wb)
	{
		_wbData = wb;
		
		WarBondAmount.text = wb.WarBondAmount.ToString();
		WarBondCost.text = wb.WarBondCost;
	}
	
	public void Select()
	{
		Managers.Sprite.SwapSprite(_background, TSprite.UI, BGSelectedSpriteName);
		CheckMark.gameObject.SetActive(true);
	}
	
	public void Deselect()
	{
		Managers.Sprite.SwapSprite(_background, TSprite.UI, BGSpriteName);
		CheckMark.gameObject.SetActive(false);
	}
	
	public void ItemTapped()
	{
		Managers.Audio.PlaySound(TappedSound);
		// WBData stays null until Refresh has run.
		Messenger<WarBondData>.Broadcast("STORE_WB_ITEM_SELECTED", WBData);
	}	
}
