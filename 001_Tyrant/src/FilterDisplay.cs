/*
 * Mirrors a CardPanel's three filters as icons: each icon is hidden when its filter is All,
 * otherwise its sprite is the prefix plus the enum name, e.g. Epic rarity gives
 * "filter_rarity_Epic". It must be called again after the filters change.
 */
using UnityEngine;
using Tyrant;
using Tyrant.UI;

[AddComponentMenu("Tyrant/Deck Editor/Filter Display")]
public class FilterDisplay: MonoBehaviour
{
	public tk2dSprite FilterRarityIcon;
	public tk2dSprite FilterFactionIcon;
	public tk2dSprite FilterUnitTypeIcon;
	
	
	void Start() {}
	
	public void Refresh(CardPanel cardPanel)
	{
		if (cardPanel.FilterRarity == TFilterRarity.All)
		{
			FilterRarityIcon.gameObject.SetActive(false);
		}
		else
		{
			FilterRarityIcon.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(FilterRarityIcon, TSprite.UI, "filter_rarity_" + cardPanel.FilterRarity.ToString());
		}
		
		if (cardPanel.FilterFaction == TFilterFaction.All)
		{
			FilterFactionIcon.gameObject.SetActive(false);
		}
		else
		{
			FilterFactionIcon.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(FilterFactionIcon, TSprite.UI, "filter_align_" + cardPanel.FilterFaction.ToString());
		}
		
		if (cardPanel.FilterUnitType == TFilterUnitType.All)
		{
			FilterUnitTypeIcon.gameObject.SetActive(false);
		}
		else
		{
			FilterUnitTypeIcon.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(FilterUnitTypeIcon, TSprite.UI, "filter_type_" + cardPanel.FilterUnitType.ToString());
		}
	}
}
