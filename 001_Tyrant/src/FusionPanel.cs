/*
 * Shows the recipes that the fusion manager lets the player see as a paged grid, with the chosen
 * recipe's card and details in a side slot and a button that asks the store to fuse it. Refresh
 * rebuilds the grid data. When GoToCard has set a target ID, Refresh also selects that recipe and
 * moves to its page. The UPGRADE_CARD_SUCCESS message drives OnUpgrade: if new cards arrived, a
 * copy of the slot card moves and fades, then a vortex and overlay play until a timer ends the
 * effect. _locked blocks the complete button from the start of that sequence until the timer
 * fires.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Tyrant.Utils;
using Tyrant.Data;
using Tyrant;

public class FusionPanel : PagedGrid
{
	/// <summary>
	/// Slot that shows the chosen recipe's card; a tap on it toggles its detail view.
	/// </summary>
	public InventoryCard cardSlot;
	public tk2dSprite completeButton;
	public FusionDetails fusionDetails;
	public tk2dTextMesh none;
	public AudioClip buttonTappedSound;

	/// <summary>
	/// Read through _isLocked, so only finger taps are blocked by it; the complete button checks
	/// _locked instead.
	/// </summary>
	public bool DisableGestures;
	public Popup ConfirmFusion;

	public Transform FusionFxCardParent;
    public ParticleSystem FusionFxVortex;
    public ParticleSystem FusionFxOverlay;
    public InventoryCard FusionFxCard;
	public AudioClip FusionSuccessSound;
	
    /// <summary>
    /// Copy of cardSlot made for each fusion effect and destroyed in FusionFXComplete.
    /// </summary>
    protected InventoryCard _fxDummy;
	/// <summary>
	/// Ends the fusion effect by calling OnFusionFxWaitTimer FusionFxWaitTime seconds after
	/// FusionFXComplete starts it.
	/// </summary>
	protected LocalTimer _timerFusionFxWait;
	/// <summary>
	/// Set once new cards start the fusion effect and cleared by the wait timer; only
	/// CompleteTapped checks it.
	/// </summary>
	protected bool _locked;

	private Recipe _recipe;
	/// <summary>
	/// Recipe ID to jump to on the next Refresh; 0 means none, and it is reset to 0 once matched.
	/// </summary>
	private int _gotoCard;
	
	#region Properties
	/// <summary>
	/// Taps are ignored while gestures are disabled or any popup is open, such as the fusion
	/// confirm popup.
	/// </summary>
	protected bool _isLocked
	{
		get { return DisableGestures || Managers.ScreenMgr.IsPopupOpen; }
	}
	#endregion
	
    /// <summary>
    /// Seconds for the copied card to move and fade; the move and the fade share it so they end
    /// together.
    /// </summary>
    private float FusionFxAnimationSpeed = 0.75f;
    /// <summary>
    /// Seconds the fused card and overlay stay up after the move ends.
    /// </summary>
    private float FusionFxWaitTime = 6f;
	
	#region Unity Functions
	private void Awake()
	{
		// Registered in Awake and removed in OnDestroy, so the panel hears the message even while
		// disabled; OnUpgrade itself returns early when inactive.
		Messenger.AddListener("UPGRADE_CARD_SUCCESS", OnUpgrade);
		
        _timerFusionFxWait = gameObject.AddComponent<LocalTimer>();
        _timerFusionFxWait.Interval = FusionFxWaitTime;
        // The callback is given by name, so it has to match OnFusionFxWaitTimer exactly.
        _timerFusionFxWait.NotifyMethod = "OnFusionFxWaitTimer";
	}
	
	private void Start()
	{
		// Lets PagedGrid do its own setup before the slot is hidden and the first Refresh fills
		// the grid.
		base.Start();
		
		cardSlot.Hide();
        completeButton.gameObject.SetActive(false);
		
		HideFX();
		Refresh();
	}

    public void HideFX()
    {
        FusionFxCard.gameObject.SetActive(false);
        FusionFxOverlay.gameObject.SetActive(false);
        FusionFxVortex.gameObject.SetActive(false);
    }
	
	private void OnDestroy()
	{
		Messenger.RemoveListener("UPGRADE_CARD_SUCCESS", OnUpgrade);
	}
	
	protected virtual void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled panel does not react to taps.
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}
	
	protected virtual void OnDisable()
	{
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}
	#endregion

	// MAIN FUNCTIONS
	public void Refresh()
	{
        // A new list plus the dirty flag makes the grid rebuild from scratch on every Refresh.
        _dataSource = new List<DataObject>();
		_dirty = true;

		List<Recipe> recipeList = Managers.Fusion.GetAllRecipes();
		
		// Counts only visible recipes, so it is the recipe's index in the grid.
		int count = 0;
		foreach (Recipe recipe in recipeList)
		{
			if (Managers.Fusion.CanSee(recipe))
			{
				AddData(recipe);
				
				// Are we using a goto card command
				if (_gotoCard > 0 &&
				    recipe.ID == _gotoCard)
				{
					_recipe = recipe;
					_gotoCard = 0;
					
					// Does this card exist on another page
					int page = Mathf.FloorToInt(count / (gridRows * gridCols));
					if (page > _page)
					{
						_page = page;
					}
				}
				count++;
			}
		}
		// Re-checks the current recipe against the new data, hiding the details if it can no
		// longer be seen.
		if (_recipe != null)
		{
			if (Managers.Fusion.CanSee(_recipe))
			{
				ShowFusionDetails(_recipe);
			}
			else
			{
				HideFusionDetails();
			}
		}
	}
	
	protected override void UpdateElements()
	{
		base.UpdateElements();
		
		// No fusions to see
		if (_dataSource.Count == 0)
		{
			none.gameObject.SetActive(true);
        }
        else
        {
            none.gameObject.SetActive(false);
        }
	}
	
	public void ShowFusionDetails(Recipe recipe)
	{
        // Kept as the recipe that CompleteTapped, the confirm popup and the fusion effects act on.
        _recipe = recipe;

		// The recipe ID is also used as the ID of the card it makes.
		Card card = Managers.Card.GetCardByID(_recipe.ID);
        // Closes the detail first so the newly loaded card starts in its compact view.
        cardSlot.CloseDetail();
        cardSlot.LoadCard(card);
        cardSlot.Show();

        completeButton.gameObject.SetActive(true);
        fusionDetails.RefreshWith(_recipe);
	}
	
	public void HideFusionDetails()
    {
        cardSlot.Hide();
		completeButton.gameObject.SetActive(false);
		fusionDetails.EmptyData();
    }
	
	public void GoToCard(int card_id)
	{
		// Only recorded; it takes effect on the next Refresh.
		_gotoCard = card_id;
	}
	
	#region Tap Functions
	public void CompleteTapped()
    {
		if (_locked) return;
        Managers.Audio.PlaySound(buttonTappedSound);
        // Three outcomes: fuse at once, ask through the popup (FusionConfirmTapped then fuses), or
        // tell the player the cards are missing.
        if (Managers.Fusion.CanMakeSurely(_recipe))
        {
            Managers.Store.FuseCard(_recipe.ID);
        }
        else if (Managers.Fusion.CanMakeConfirm(_recipe))
        {
            ConfirmFusion.OpenPopup();
        }
        else
        {
            Managers.ScreenMgr.Say("Fusion", "Not enough of the required cards");
        }
    }

    public void FusionConfirmTapped()
    {
        ConfirmFusion.ClosePopup();
        Managers.Store.FuseCard(_recipe.ID);
    }

    public void FusionCancelTapped()
    {
        ConfirmFusion.ClosePopup();
    }
	#endregion
	
	#region Event Callbacks
	void OnUpgrade()
	{
        // When the panel is inactive, the whole handler is skipped, Refresh included.
        if (!gameObject.activeSelf) return;

		List<Card> newCards = Managers.Card.BuildFromCardData(Managers.Deck.GetNewCards(), true);
		
		// The effect plays only when the deck reports new cards.
		if (newCards.Count > 0)
		{
			DoFusionFX();
			_locked = true;
		}
		Refresh();
	}

	protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		if (_isLocked) return;

		// which card is being tapped on
        UICard card = ScreenUtil.PickCard(null, fingerPos, true, true);
        // Only the detail slot reacts here; taps on grid cards are not handled by this method.
        if (card != null && card == cardSlot)
        {
            cardSlot.ToggleDetail();
        }
	}
	#endregion

    private void DoFusionFX()
    {
        Managers.Audio.PlaySound(FusionSuccessSound);
		Managers.ScreenMgr.ShowShadow();
		
        // Animates a clone so the real slot stays where it is.
        _fxDummy = Instantiate(cardSlot) as InventoryCard;
        _fxDummy.transform.parent = FusionFxCardParent;
        _fxDummy.transform.position = new Vector3(cardSlot.transform.position.x, cardSlot.transform.position.y, -1020f);
        _fxDummy.LoadCard(_recipe.ID);
        _fxDummy.Show();
        
        FusionFxOverlay.gameObject.SetActive(false);

        Hashtable args = new Hashtable();
        args.Add("position", FusionFxCard.transform.position);
        args.Add("time", FusionFxAnimationSpeed);
        args.Add("easetype", "linear");
        // iTween calls FusionFXComplete on this object when the move ends.
        args.Add("oncompletetarget", gameObject);
        args.Add("oncomplete", "FusionFXComplete");
        iTween.MoveTo(_fxDummy.gameObject, args);
        _fxDummy.FadeSpeed = FusionFxAnimationSpeed;
        _fxDummy.FadeOut();
    }
	
	public void FusionFXComplete()
	{
		Debug.Log ("fusion animation complete");
		Destroy(_fxDummy.gameObject);
		
        // The vortex plays only at medium effects quality or above; the overlay always plays.
        if (Managers.Effects.GetDeviceQuality() >= Device.EffectsMedium)
        {
            FusionFxVortex.gameObject.SetActive(true);
            FusionFxVortex.Play();
        }

        FusionFxCard.LoadCard(_recipe.ID);
        FusionFxCard.Show();
        FusionFxOverlay.gameObject.SetActive(true);
        FusionFxOverlay.Play();
		
		_timerFusionFxWait.StartTimer();
	}
	
    private void OnFusionFxWaitTimer()
    {
		// Stopped at once so the effect ends only one time per fusion.
		_timerFusionFxWait.StopTimer();
        
        Managers.ScreenMgr.HideShadow();

        FusionFxCard.Hide();
        FusionFxOverlay.gameObject.SetActive(false);
        FusionFxVortex.gameObject.SetActive(false);

        _locked = false;
    }
}
