using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Managers/Fusion Manager")]
public class FusionManager : GameManager
{
	private List<Recipe> _recipes = null;					// recipe cache
	private StaticDataProvider<Recipe, RecipeMapper> _recipeDS = null;	// card recipe datasource

	/// <summary>
	/// Status stays Uninitialized until the coroutine calls OnDataLoaded, so callers should check
	/// Status first.
	/// </summary>
	public override void Startup()
	{
		// load recipe data and dispatch update when completed
		StartCoroutine(LoadData(Managers.Data.FusionData, OnDataLoaded));
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	// loads data from resources
	private IEnumerator LoadData(string fusionData, Callback callback)
	{
		// load our recipe data	
		Debug.Log("fusion data starting to load...");
		// Yields spread loading over frames.
		yield return 0;
		
		// get all recipes
		_recipeDS = new StaticDataProvider<Recipe, RecipeMapper>(fusionData);
		_recipes = _recipeDS.SelectAll() ?? new List<Recipe>();
		yield return 0;
		
		// we're done loading data
		callback();
	}
	
	// recipe data updated
	private void OnDataLoaded()
	{
		Debug.Log("fusion recipes loaded");
		// now we're ready
		_status = TManagerStatus.Started;
	}
	
	// returns all card recipes
	public List<Recipe> GetAllRecipes()
	{
		return _recipes ?? new List<Recipe>();
	}
	
	// return the recipe for the given card id
	public Recipe GetRecipeByID(int card_id)
	{
		// _recipeDS is null until loading reaches its construction.
		return _recipeDS.FindByID(card_id);
	}

	//can the player see this recipe
	public bool CanSee(Recipe recipe)
	{
		//if we need an upgrade item, make sure the player has it
		if(recipe.requiredCard != 0 && Managers.Deck.GetInventoryForCard(recipe.requiredCard).Quantity <= 0)
		{
			return false;
		}

		Card card = Managers.Card.GetCardByID(recipe.ID);

		//check if this is a commander?
		if(card.IsCommander)
		{
			//if we haven't seen it, we can see it
			Card commander = Managers.Deck.GetCommanderLevel(card.ID);
			// A commander recipe is hidden once the commander map has an entry under this card's
			// ID.
			if(commander.Level > 0)
			{
				return false;
			}

			return true;
		}

		//at least one of my resources will make this card
		foreach(KeyValuePair<int, int> entry in recipe.resources)
		{
			//get all of my previous forms and see if I can see them
			ArrayList prev = Managers.Card.GetPrevUpgrades(entry.Key);
			foreach(int cardID in prev)
			{
				// Visible when any earlier form of any resource has an inventory entry.
				if(!Managers.Deck.WouldBeNeverOwned(cardID))
				{
					return true;
				}
			}
		}

		return false;
	}

	//can the player definitely make this card
	public bool CanMakeSurely(Recipe recipe)
	{
		//make sure I have all the resources
		foreach(KeyValuePair<int, int> entry in recipe.resources)
		{
			// Counts only copies beyond the busiest deck's use.
			if(Managers.Deck.GetNumInInventory(entry.Key) < entry.Value)
			{
				return false;
			}
		}

		return true;
	}

	//can the player definitely confirm
	public bool CanMakeConfirm(Recipe recipe)
	{
		//make sure I have all the resources
		foreach(KeyValuePair<int, int> entry in recipe.resources)
		{
			// Counts every owned copy, including those placed in decks.
			if(Managers.Deck.GetInventoryForCard(entry.Key).Quantity < entry.Value)
			{
				return false;
			}
		}

		return true;
	}
}
