/*
 * Lays out a fixed row of card slots for one side of the battle and slides cards into place with
 * iTween. The position of slot 0 and its gap to slot 1 set the grid. AddCard fills the first
 * inactive slot and slides it to the end of the active row, and ReOrder kills dead cards and
 * closes the gaps. _slideCount counts tweens still running, and IsBusy stays true until
 * SlideFXComplete has brought that count to zero.
 */
using System.Collections;

using Tyrant.Data;
using Tyrant.Session;
using Tyrant.Utils;

using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Unit Panel")]
public class CombatUnitPanel : MonoBehaviour
{
	public CombatCard[] CardSlots;
	public tk2dBaseSprite.Anchor TutorialMessagePosition = tk2dBaseSprite.Anchor.UpperCenter;
	public string TutorialCardPrefix;
	public bool TutorialOverrideMessagePosition;
	public Vector2 TutorialMessageOffset;

	protected float _offsetX = 0;
	protected float _cardSpacing = 0;
	protected bool _isBusy = false;
	protected bool _skipAnimations = false;
	protected int _slideCount = 0;

	public bool IsBusy { get { return _isBusy; } }

	void Awake()
	{
		// Paired with the removal in OnDestroy; the handler itself does nothing.
		Messenger.AddListener("SCREEN_ANCHORED", OnScreenAnchored);
	}

	void Start()
	{
		Reset();
	}

	void OnDestroy()
	{
		Messenger.RemoveListener ("SCREEN_ANCHORED", OnScreenAnchored);
	}

	protected void OnScreenAnchored()
	{
	}

	public void setSkipAnimations(bool skipAnimations)
	{
		_skipAnimations = skipAnimations;
	}

	/// <summary>
	/// Needs at least two slots. For example, slot 0 at x 10 and slot 1 at x 130 give a spacing of
	/// 120, so slot 3 is placed at 370; y and z are kept.
	/// </summary>
	protected virtual void SpaceEvenly()
	{
		_offsetX = CardSlots[0].transform.localPosition.x;
		_cardSpacing = CardSlots[1].transform.localPosition.x - CardSlots[0].transform.localPosition.x;

		for(int index = 0; index < CardSlots.Length; index++)
		{
			Vector3 pos = CardSlots[index].transform.localPosition;
			float x = _offsetX + (_cardSpacing * index);
			CardSlots[index].transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(x, pos.y, pos.z));
		}
	}

	protected virtual void InitCards()
	{
		for(int index = 0; index < CardSlots.Length; index++)
		{
			CardSlots[index].Deactivate();
			CardSlots[index].Hide();
		}
	}

	/// <summary>
	/// Order matters: the slots are cleared before the grid is measured and before ReOrder parks
	/// the inactive slots.
	/// </summary>
	public void Reset()
	{
		InitCards();
		SpaceEvenly();
		ReOrder();
	}

	public void AddCard(int cardUID, int cardID, bool highlightCard, Vector3 cardPosition)
	{
		CombatCard card = GetAvailableCard();

		if(card == null)
		{
			Debug.LogError("cannot add card.  unit is full.  card uid: " + cardUID);
			return;
		}

		card.LoadCard(cardUID, cardID);
		card.Activate();
		card.showTimerOverlay();

		// The new card is already active, so the count includes it. With two cards already active,
		// it gets index 2 and x = offset + 2 × spacing.
		float x = _offsetX + (_cardSpacing * (GetActiveCount()-1));
		Vector3 dest = ScreenUtil.ToWholeVector(new Vector3(x, card.transform.localPosition.y, card.transform.localPosition.z));

		card.Show();
		card.Highlight(highlightCard);

		// A zero position means start one spacing to the right of the destination, in local space.
		// Any other value is a world position to slide from.
		if(cardPosition == Vector3.zero)
		{
			// start in empty slot to the right
			card.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(x + _cardSpacing, card.transform.localPosition.y, card.transform.localPosition.z));
		}
		else
		{
			card.transform.position = cardPosition;
		}

		// Counted before the tween starts so that SlideFXComplete can balance it.
		_slideCount++;
		MoveCard (card, dest, 0.25f);

		card.SetTutorialElement (TutorialCardPrefix + cardID, TPromptOrientation.PointingUp, TutorialOverrideMessagePosition, TutorialMessagePosition, TutorialMessageOffset);
	}

	public void RemoveCard(int cardUID)
	{
		CombatCard card = GetCard(cardUID);

		card.KillCard();
	}

	protected virtual CombatCard GetAvailableCard()
	{
		foreach(CombatCard card in CardSlots)
		{
			if(card.IsActive == false)
				return card;
		}

		return null;
	}

	protected virtual int GetActiveCount()
	{
		int count = 0;

		foreach(CombatCard card in CardSlots)
		{
			if(card.IsActive)
				count++;
		}

		return count;
	}

	/// <summary>
	/// The number of active cards with a smaller local x becomes this card's new index in
	/// ShiftCards.
	/// </summary>
	protected virtual int GetActiveCardsToLeft(CombatCard card)
	{
		float x = card.transform.localPosition.x;
		int count = 0;

		foreach(CombatCard item in CardSlots)
		{
			if(item.IsActive && x > item.transform.localPosition.x)
			{
				count++;
			}
		}

		return count;
	}

	protected virtual int GetInactiveCardsToLeft(CombatCard card)
	{
		float x = card.transform.localPosition.x;
		int count = 0;

		foreach(CombatCard item in CardSlots)
		{
			if(item.IsActive == false && x > item.transform.localPosition.x)
			{
				count++;
			}
		}

		return count;
	}

	public void DeselectCards()
	{
		for(int index = 0; index < CardSlots.Length; index++)
		{
			CardSlots[index].Highlight(false);
		}
	}

	public virtual void ReOrder()
	{
		foreach(CombatCard card in CardSlots)
		{
			if(card.IsActive && card.Health <= 0)
			{
				card.KillCard(false);
			}
		}

		// A call made while slides are still counted does not shift the row.
		if(_slideCount == 0)
			ShiftCards();
	}

	protected virtual void ShiftCards()
	{
		// Set, not added, because one tween per active card is started below.
		_slideCount = GetActiveCount();

		foreach(CombatCard item in CardSlots)
		{
			if(item.IsActive)
			{
				// Example with offset 10 and spacing 120: for active cards at 10 and 370, the
				// second card gets index 1 and moves to 130 over 0.1 seconds.
				int cards = GetActiveCardsToLeft(item);
				float x = _offsetX + (_cardSpacing * cards);
				Vector3 pos = ScreenUtil.ToWholeVector(new Vector3(x, item.transform.localPosition.y, item.transform.localPosition.z));
				float time = 0.1f;

				MoveCard(item, pos, time);
			}
		}

		foreach(CombatCard item in CardSlots)
		{
			if(item.IsActive == false)
			{
				// Inactive slots jump far to the right at once, with no tween, so they add nothing
				// to the slide count.
				float x = 5000f;
				item.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(x, item.transform.localPosition.y, item.transform.localPosition.z));
			}
		}
	}

	private void MoveCard(CombatCard card, Vector3 dest, float time)
	{
		// Skipping animations only sets the duration to zero; the move still goes through iTween.
		if(_skipAnimations)
		{
			time = 0f;
		}

		_isBusy = true;
		Hashtable args = new Hashtable();
		args.Add("position", dest);
		args.Add("time", time);
		args.Add("easetype", "linear");
		args.Add("isLocal", true);
		args.Add("oncompletetarget", gameObject);
		// iTween calls this method by name on this object, so renaming SlideFXComplete breaks the
		// busy tracking.
		args.Add("oncomplete", "SlideFXComplete");
		iTween.MoveTo(card.gameObject, args);
	}

	public void SlideFXComplete()
	{
		_slideCount--;

		// Clamped at zero so that extra completions cannot drive the count negative.
		if(_slideCount <= 0)
		{
			_isBusy = false;
			_slideCount = 0;
		}
	}

	public void DecrementCards(bool animate)
	{
		foreach(CombatCard card in CardSlots)
		{
 			if(card == null || !card.IsActive)
 				continue;
 
 			card.DecrementTimeLeft(1, animate);
		}
	}

	public virtual bool HasCard(int cardUID)
	{
		return GetCard(cardUID) != null;
	}

	public CombatCard GetCard(int cardUID)
	{
		for(int index = 0; index < CardSlots.Length; index++)
		{
			if(CardSlots[index].UniqueID == cardUID)
				return CardSlots[index];
		}

		return null;
	}
}
