/*
 * Runs one player's side of a combat screen, passing game events to child panels: the deck
 * counter, the health bar, a field unit for assault cards, a base unit for other non-commander
 * cards, and the commander card. The hand is only a local count: DrawCard raises it and lowers the
 * deck counter, and PlayCard lowers it and places the card by type. Awake must run before
 * PlayCard, since it creates the list of played card UIDs. setSkipAnimations passes one animation
 * switch down to every child panel.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Tyrant;
using Tyrant.Data;

/// <summary>
/// A segment of a combat area for one player.
/// e.g. the top half of the screen is the enemy area.
/// </summary>
[AddComponentMenu("Tyrant/Combat/Combat Area")]
public class CombatArea : MonoBehaviour
{
	public CombatDeckPanel Deck;
	public CombatHealthBar HealthBar;
	public CombatUnitPanel FieldUnit;
	public CombatUnitPanel BaseUnit;
	public CombatCard CommanderCard;
	public tk2dTextMesh PlayerNameLabel;
	public tk2dSprite TurnArrow;
	public bool IsDefender;
	public bool IsArena;
	public CombatHandPopup HandPopup;
	private bool _skipAnimations = false;
	public tk2dBaseSprite.Anchor TutorialMessagePosition = tk2dBaseSprite.Anchor.UpperCenter;
	public bool TutorialOverrideMessagePosition = false;
	public Vector2 TutorialMessageOffset;
	/// <summary>
	/// Holds the UIDs already played, so each UID is placed only once. Reset does not empty it.
	/// </summary>
	protected List<int> _playedCards;
	private bool _IsTurn;
	/// <summary>
	/// PlayCard lowers this with no floor, so it can drop below zero, and HasCardsInHand then
	/// reports false.
	/// </summary>
	protected int _handCount;
	protected Card _commanderData;

	// Player name
	public string PlayerName {
		get { return this.PlayerNameLabel.text; }
		set { this.PlayerNameLabel.text = value; }
	}

	// Has cards in hand
	public bool HasCardsInHand {
		get {
			return (this._handCount > 0);
		}
	}

	// Turn indicator
	public bool IsTurn {
		get {
			return this._IsTurn;
		}
		set {
			this._IsTurn = value;
			// The arrow's visibility always follows the flag.
			this.TurnArrow.gameObject.SetActive(this._IsTurn);
		}
	}

	// Returns the number of cards in the player's hand
	public int HandCount {
		get {
			return this._handCount;
		}
	}

	// Returns the name of the commander
	public string CommanderName {
		get {
			// Stays null, and so reads "Unknown", until SetCommander runs.
			return this._commanderData == null ? "Unknown" : this._commanderData.Name;
		}
	}

	protected virtual void Awake() {
		this._playedCards = new List<int>();
	}

	protected virtual void Start() {
		// The commander slot stays hidden until SetCommander loads and shows a card.
		this.CommanderCard.Hide();
	}

	public virtual void Reset() {
		this.FieldUnit.Reset();
		this.BaseUnit.Reset();
		this.Deck.Reset();
	}

	public void DeselectCards() {
		this.FieldUnit.DeselectCards();
		this.BaseUnit.DeselectCards();
		this.CommanderCard.Highlight(false);
	}

	public virtual void SetDeckCount(int deckCount) {
		this.Deck.DeckCount = deckCount;
	}

	public virtual void DrawCard(int cardUID, int cardID) {
		// The deck counter clamps at 0, so drawing from an empty deck still raises the hand count.
		this.Deck.RemoveCard();
		this._handCount++;
	}

	public virtual void PlayCard(int cardUID, int cardID) {
		PlayCard(cardUID, cardID, Vector3.zero);
	}

	public virtual void PlayCard(int cardUID, int cardID, Vector3 cardPlayPosition) {
		Card card = Managers.Card.GetCardByID(cardID);
		// An unknown ID logs and returns before the UID is recorded, leaving the hand count
		// unchanged.
		if(card == null) {
			Debug.LogError("play card, card not found: " + cardUID + ", " + cardID);
			return;
		}

		// Ignore cards that were already played
		if(_playedCards.Any(c => c == cardUID)) {
			return;
		}
		_playedCards.Add(cardUID);

		// Decrement hand count
		this._handCount--;

		// Assault cards go to the field unit and commanders to SetCommander. Everything else goes
		// to the base unit, animated unless skipping.
		if(card.IsAssault) {
			this.FieldUnit.AddCard(cardUID, cardID, !_skipAnimations, cardPlayPosition);
		}
		else if(card.IsCommander) {
			SetCommander(cardUID, cardID, "commander");
		}
		else {
			this.BaseUnit.AddCard(cardUID, cardID, !_skipAnimations, cardPlayPosition);
		}
	}

	public virtual void PlayRandomFromHand() {
		this.HandPopup.PlayRandomCard();
	}

	public virtual void DisplayHand() {
		// Do nothing, implemented at sub-levels
	}

	public virtual void HideHand() {
		// Do nothing, implemented at sub-levels
	}

	public virtual bool HasCard(int cardUID) {
		// Compares UIDs across the commander slot, then the field unit, then the base unit.
		return (this.CommanderCard.UniqueID == cardUID
			|| this.FieldUnit.HasCard(cardUID)
			|| this.BaseUnit.HasCard(cardUID));
	}

	public virtual CombatCard GetCard(int cardUID) {
		if(this.CommanderCard.UniqueID == cardUID) {
			return this.CommanderCard;
		}
		else {
			// Returns the field unit's match first, otherwise the base unit's result.
			return this.FieldUnit.GetCard(cardUID) ?? this.BaseUnit.GetCard(cardUID);
		}
	}

	// Sets the health bar on game start
	public virtual void SetHealth(int health) {
		this.HealthBar.SetHealth(health);
	}

	public virtual void AddCardToDeck(int cardUID, int cardID) {
		// Only the deck counter changes; the UID and ID are not kept.
		this.Deck.AddCard();
	}

	public virtual void AdjustHealth(int value) {
		this.HealthBar.AdjustHealth(value);
	}

	public virtual void SetCommander(int cardUID, int commanderID, string tutorialPrefix) {
		this._commanderData = Managers.Card.GetCardByID(commanderID);
		this.CommanderCard.LoadCard(cardUID, commanderID);
		this.CommanderCard.Show();
		this.CommanderCard.SetTutorialElement(tutorialPrefix, TPromptOrientation.PointingUp, this.TutorialOverrideMessagePosition, this.TutorialMessagePosition, this.TutorialMessageOffset);

		// The commander's Health becomes both the bar's maximum and its current value, so Health
		// 30 starts the bar at 30 of 30.
		this.HealthBar.Capacity = _commanderData.Health;
		this.HealthBar.SetHealth(_commanderData.Health);

	}

	public void setSkipAnimations(bool skipAnimations) {
		// Stored for PlayCard and DecrementCards and passed down to each child panel.
		this._skipAnimations = skipAnimations;
		this.FieldUnit.setSkipAnimations(skipAnimations);
		this.BaseUnit.setSkipAnimations(skipAnimations);
		this.HandPopup.setSkipAnimations(skipAnimations);
	}

	public virtual void DecrementCards() {
		// Both units animate unless skipping is on.
		this.FieldUnit.DecrementCards(_skipAnimations == false);
		this.BaseUnit.DecrementCards(_skipAnimations == false);
	}

	public virtual void KillCard(int cardUID) {
		Debug.Log("Killing card=" + cardUID);
		// Checks the field unit first. A UID held by neither unit, or by the commander, is left
		// alone.
		if(this.FieldUnit.HasCard(cardUID)) {
			this.FieldUnit.RemoveCard(cardUID);
		}
		else if(this.BaseUnit.HasCard(cardUID)) {
			this.BaseUnit.RemoveCard(cardUID);
		}
	}

	public virtual void CleanupTheDead() {
		// Reorders both units after cards are removed.
		this.FieldUnit.ReOrder();
		this.BaseUnit.ReOrder();
	}
}
