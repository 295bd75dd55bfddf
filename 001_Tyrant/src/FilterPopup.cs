/*
 * Popup for editing a working copy of a CardPanel's rarity, faction and unit-type filters.
 * OpenPopup copies the panel's values, button taps toggle the copies, and RefreshState moves the
 * highlights and labels to match. Only OKButtonTapped writes the copies back through ApplyFilters
 * and refreshes the panel, so closing any other way discards the edits. Reset clears the copies to
 * All but also waits for OK.
 */
using UnityEngine;
using Tyrant;
using Tyrant.UI;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Deck Editor/Filter Popup")]
public class FilterPopup: Popup
{
	public tk2dButton RarityCommonButton;
	public tk2dButton RarityRareButton;
	public tk2dButton RarityEpicButton;
	public tk2dButton RarityLegendaryButton;
	public tk2dButton RarityVindicatorButton;
	public tk2dSlicedSprite RarityHighlight;
	public tk2dTextMesh RarityTextSlot;
	
	public tk2dButton AlignmentBloodthirstyButton;
	public tk2dButton AlignmentImperialButton;
	public tk2dButton AlignmentRaiderButton;
	public tk2dButton AlignmentRighteousButton;
	public tk2dButton AlignmentXenoButton;
	public tk2dButton AlignmentProgenitorButton;
	public tk2dSlicedSprite AlignmentHighlight;
	public tk2dTextMesh AlignmentTextSlot;
	
	public tk2dButton UnitTypeAssaultButton;
	public tk2dButton UnitTypeCommanderButton;
	public tk2dButton UnitTypeStructureButton;
	public tk2dSlicedSprite UnitTypeHighlight;
	public tk2dTextMesh UnitTypeTextSlot;
	
	/// <summary>
	/// Set by OpenPopup; OK, ApplyFilters and the panel refresh all need it.
	/// </summary>
	protected CardPanel _filteredPanel;
	protected TFilterRarity _filterRarity;
	protected TFilterFaction _filterFaction;
	protected TFilterUnitType _filterUnitType;
	
	
	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// A null panel is ignored and the popup stays closed.
	/// </summary>
	public void OpenPopup(CardPanel filteredPanel)
	{
		if (filteredPanel == null)
			return;
		
		_filteredPanel = filteredPanel;
		
		_filterRarity = filteredPanel.FilterRarity;
		_filterFaction = filteredPanel.FilterFaction;
		_filterUnitType = filteredPanel.FilterUnitType;
		
		RefreshState();
		
		base.OpenPopup();
	}
	
	/// <summary>
	/// For each group the highlight is reparented under the matching button, or hidden for All and
	/// any value without a button. Labels use the enum name, e.g. "Rarity: All".
	/// </summary>
	protected virtual void RefreshState()
	{
		RarityHighlight.gameObject.SetActive(true);
		switch (_filterRarity)
		{
		case TFilterRarity.Common:
			RarityHighlight.transform.parent = RarityCommonButton.transform;
			break;
		case TFilterRarity.Rare:
			RarityHighlight.transform.parent = RarityRareButton.transform;
			break;
		case TFilterRarity.Epic:
			RarityHighlight.transform.parent = RarityEpicButton.transform;
			break;
		case TFilterRarity.Legendary:
			RarityHighlight.transform.parent = RarityLegendaryButton.transform;
			break;
		case TFilterRarity.Vindicator:
			RarityHighlight.transform.parent = RarityVindicatorButton.transform;
			break;
		default:
			RarityHighlight.gameObject.SetActive(false);
			break;
		}
		// Setting transform.parent keeps the world position, so the local position is zeroed to
		// put the highlight on its new button.
		RarityHighlight.transform.localPosition = Vector3.zero;
		RarityTextSlot.text = "Rarity: " + _filterRarity.ToString();
		
		AlignmentHighlight.gameObject.SetActive(true);
		switch (_filterFaction)
		{
		case TFilterFaction.Bloodthirsty:
			AlignmentHighlight.transform.parent = AlignmentBloodthirstyButton.transform;
			break;
		case TFilterFaction.Imperial:
			AlignmentHighlight.transform.parent = AlignmentImperialButton.transform;
			break;
		case TFilterFaction.Raider:
			AlignmentHighlight.transform.parent = AlignmentRaiderButton.transform;
			break;
		case TFilterFaction.Righteous:
			AlignmentHighlight.transform.parent = AlignmentRighteousButton.transform;
			break;
		case TFilterFaction.Xeno:
			AlignmentHighlight.transform.parent = AlignmentXenoButton.transform;
			break;
		case TFilterFaction.Progenitor:
			AlignmentHighlight.transform.parent = AlignmentProgenitorButton.transform;
			break;
		default:
			AlignmentHighlight.gameObject.SetActive(false);
			break;
		}
		AlignmentHighlight.transform.localPosition = Vector3.zero;
		AlignmentTextSlot.text = "Alignment: " + _filterFaction.ToString();
		
		UnitTypeHighlight.gameObject.SetActive(true);
		switch (_filterUnitType)
		{
		case TFilterUnitType.Assault:
			UnitTypeHighlight.transform.parent = UnitTypeAssaultButton.transform;
			break;
		case TFilterUnitType.Commander:
			UnitTypeHighlight.transform.parent = UnitTypeCommanderButton.transform;
			break;
		case TFilterUnitType.Structure:
			UnitTypeHighlight.transform.parent = UnitTypeStructureButton.transform;
			break;
		default:
			UnitTypeHighlight.gameObject.SetActive(false);
			break;
		}
		UnitTypeHighlight.transform.localPosition = Vector3.zero;
		UnitTypeTextSlot.text = "Type: " + _filterUnitType.ToString();
	}
	
	/// <summary>
	/// Only copies values; OKButtonTapped refreshes the panel afterward.
	/// </summary>
	protected virtual void ApplyFilters()
	{
		_filteredPanel.FilterRarity = _filterRarity;
		_filteredPanel.FilterFaction = _filterFaction;
		_filteredPanel.FilterUnitType = _filterUnitType;
	}
	
	#region UI States
	
	/// <summary>
	/// Closes without applying the working filters.
	/// </summary>
	public override void CloseButtonTapped()
	{
		Managers.Audio.PlaySound(CloseTappedSound);
		
		base.CloseButtonTapped();
	}
	
	#endregion
	
	#region Button Actions
	
	/// <summary>
	/// Tapping the active filter clears it: with Rare active, tapping Rare gives All, while tapping
	/// Epic gives Epic. The other two groups toggle the same way.
	/// </summary>
	protected virtual void FilterRarityButtonTapped(TFilterRarity filter)
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		_filterRarity = _filterRarity == filter ? TFilterRarity.All : filter;
		RefreshState();
	}
	
	protected virtual void FilterAlignmentButtonTapped(TFilterFaction filter)
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		_filterFaction = _filterFaction == filter ? TFilterFaction.All : filter;
		RefreshState();
	}
	
	protected virtual void FilterUnitTypeButtonTapped(TFilterUnitType filter)
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		_filterUnitType = _filterUnitType == filter ? TFilterUnitType.All : filter;
		RefreshState();
	}
	
	/// <summary>
	/// The filters must be applied before the panel refreshes, or it would redraw with the old
	/// ones.
	/// </summary>
	public void OKButtonTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		ApplyFilters();
		_filteredPanel.Refresh();
		
		ClosePopup();
	}
	
	public void ResetButtonTapped()
	{
		Managers.Audio.PlaySound(ButtonTappedSound);
		
		_filterRarity = TFilterRarity.All;
		_filterFaction = TFilterFaction.All;
		_filterUnitType = TFilterUnitType.All;
		RefreshState();
	}
	
	/// <summary>
	/// One parameterless entry per button; each passes its fixed value to the shared toggle.
	/// </summary>
	public void RarityCommonTapped()
	{
		FilterRarityButtonTapped(TFilterRarity.Common);
	}
	
	public void RarityRareTapped()
	{
		FilterRarityButtonTapped(TFilterRarity.Rare);
	}
	
	public void RarityEpicTapped()
	{
		FilterRarityButtonTapped(TFilterRarity.Epic);
	}
	
	public void RarityLegendaryTapped()
	{
		FilterRarityButtonTapped(TFilterRarity.Legendary);
	}
	
	public void RarityVindicatorTapped()
	{
		FilterRarityButtonTapped(TFilterRarity.Vindicator);
	}
	
	public void AlignmentBloodthirstyTapped()
	{
		FilterAlignmentButtonTapped(TFilterFaction.Bloodthirsty);
	}
	
	public void AlignmentImperialTapped()
	{
		FilterAlignmentButtonTapped(TFilterFaction.Imperial);
	}
	
	public void AlignmentRaiderTapped()
	{
		FilterAlignmentButtonTapped(TFilterFaction.Raider);
	}
	
	public void AlignmentRighteousTapped()
	{
		FilterAlignmentButtonTapped(TFilterFaction.Righteous);
	}
	
	public void AlignmentXenoTapped()
	{
		FilterAlignmentButtonTapped(TFilterFaction.Xeno);
	}
	
	public void AlignmentProgenitorTapped()
	{
		FilterAlignmentButtonTapped(TFilterFaction.Progenitor);
	}
	
	public void UnitTypeAssaultTapped()
	{
		FilterUnitTypeButtonTapped(TFilterUnitType.Assault);
	}
	
	public void UnitTypeCommanderTapped()
	{
		FilterUnitTypeButtonTapped(TFilterUnitType.Commander);
	}
	
	public void UnitTypeStructureTapped()
	{
		FilterUnitTypeButtonTapped(TFilterUnitType.Structure);
	}
	
	#endregion
}
