/*
 * Plays the pack-opening sequence for a list of cards. One face-down card flies from
 * AnimationOrigin to each slot in turn, revealing them before the OK, Edit Deck and Buy Again
 * buttons appear. The overloads set up either the pack image or the commander card in CardSlot,
 * and decide whether Buy Again is offered. The list overload then starts a 0.2 s timer. OnTimer
 * records slot positions and plays the pack animation, or skips it when no pack image shows.
 * Completion sorts the cards by rarity, loads them into slots with effects, and starts the
 * AnimateToOrigins and OnCardAnimationComplete chain that counts through the cards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Audio;
using Tyrant.Utils;
using Tyrant.Data;
using Tyrant.Gameplay.Effects;

[AddComponentMenu("Tyrant/Store/Store Pack Popup")]
public class StorePackPopup : Popup {
    public float AnimationTime  = 2f;
    public tk2dAnimatedSprite  PackAnimation;
    public Transform            AnimationOrigin;
    public tk2dButton           OKButton;
    public tk2dButton           BuyAgainButton;
    public tk2dButton           EditDeckButton;
    public tk2dSprite           BuyAgainCurrencyIcon;
    public tk2dTextMesh         BuyAgainCost;
    public string               PackEmptySpriteName = "pack_open_empty";
    public AudioClip            PackOpenSound;
    public AudioClip            CardRevealCommonSound;
    public AudioClip            CardRevealRareSound;
    public AudioClip            CardRevealEpicSound;
    public tk2dSprite           CardFaceDown;
    public InventoryCard[]      CardSlots;
    public Transform            RevealEffect;
    public Transform            UncommonCardEffect;
    public Transform            RareCardEffect;
    public Transform            LegendaryCardEffect;
    public tk2dSprite PackImage;
    public InventoryCard CardSlot;

    protected List<Card> _cards;
    protected int _setID;
    protected bool _canBuyAgain;
    protected StoreController _controller;
    protected List<Transform>   _effectInstances;
    protected Vector3[]         _cardOrigins;
    protected Vector3[]         _cardOriginsLocal;
    protected LocalTimer        _timer;
    /// <summary>
    /// Index of the next slot to reveal; it counts up to _animTotalCount, which is the card count
    /// of the current opening.
    /// </summary>
    protected int               _animCompleteCount;
    protected int               _animTotalCount;


    protected override void Start () {
        base.Start();
        HideAllCards();
        // The OpenPopupWithCards overloads use this timer, so Start must have run before cards are
        // shown.
        _timer = gameObject.AddComponent<LocalTimer>();
	}


    protected void HideAllCards() {
        for(int i = 0; i < CardSlots.Length; i++) {
            CardSlots[i].Hide();
        }
    }

    public void OpenPopupWithCards(StoreController controller, List<Card> cards, string packsprite) {
        CardSlot.Hide();
        PackImage.gameObject.SetActive(true);
        Managers.Sprite.SwapSprite(PackImage, TSprite.UI, packsprite);
        _controller = controller;
        // Only the overloads that take a controller offer Buy Again and read its cost; the others
        // set _canBuyAgain to false.
        _canBuyAgain = true;
        RefreshBuyAgain();
        OpenPopupWithCards(cards);
    }


    public void OpenPopupWithCards(StoreController controller, List<Card> cards, int commanderID) {
        // With a commander card shown instead of a pack image, OnTimer skips the pack animation
        // because PackImage is inactive.
        PackImage.gameObject.SetActive(false);
        CardSlot.LoadCard(commanderID);
        CardSlot.CloseDetail();
        CardSlot.Refresh(true);
        CardSlot.Show();
        _controller = controller;
        _canBuyAgain = true;
        RefreshBuyAgain();
        OpenPopupWithCards(cards);
    }


    public void OpenPopupWithCards(List<Card> cards, string packsprite) {
        CardSlot.Hide();
        PackImage.gameObject.SetActive(true);
        Managers.Sprite.SwapSprite(PackImage, TSprite.UI, packsprite);

        _canBuyAgain = false;
        OpenPopupWithCards(cards);
    }


    public void OpenPopupWithCards(List<Card> cards, int commanderID) {
        PackImage.gameObject.SetActive(false);
        CardSlot.LoadCard(commanderID);
        CardSlot.CloseDetail();
        CardSlot.Refresh(true);
        CardSlot.Show();
        _canBuyAgain = false;
        OpenPopupWithCards(cards);
    }


    public void OpenPopupWithCards(List<Card> cards) {
        
        _cards = cards;
        // RepositionCards reads _cards.Count, so _cards is assigned first.
        RepositionCards();
        OKButton.gameObject.SetActive(false);
        BuyAgainButton.gameObject.SetActive(false);
        EditDeckButton.gameObject.SetActive(false);
        BuyAgainCost.gameObject.SetActive(false);
        CardFaceDown.gameObject.SetActive(false);
        HideAllCards();
        PackAnimation.SetFrame(1);
        // OnTimer runs once after 0.2 s and stops the timer itself.
        _timer.Interval = 0.2f;
        _timer.NotifyMethod = "OnTimer";
        _timer.StartTimer();
        OpenPopup();
    }


    protected virtual void RepositionCards() {
        int startX = -280;
        int cardWidth = 168;
        // Four or more cards keep the default start of -280 with 168 spacing. For example, 3 cards
        // place slots at -225, -25 and 175; 2 cards at -160 and 110; 1 card at -25. Every slot is
        // placed, and each gets z of -20 times its position.
        switch(_cards.Count) {
            case 3:
                startX = -225;
                cardWidth = 200;
                break;
            case 2:
                startX = -160;
                cardWidth = 270;
                break;
            case 1:
                startX = -25;
                break;
        }

        for (int i = 0; i < CardSlots.Length; i++ ) {
            CardSlots[i].transform.localPosition =
                new Vector3(startX + (cardWidth * i), -134, -20 * (i + 1));
        }
    }


    protected virtual void RefreshBuyAgain() {
        // Check the cost of last purchase
        if(_controller.BuyAgainUsesWarbonds) {
            // Swaps the icon by replacing "gold" with "warbond" in the current sprite's name, or
            // the reverse, so the collection needs both names; an already matching name is left
            // unchanged.
            BuyAgainCurrencyIcon.spriteId = BuyAgainCurrencyIcon.GetSpriteIdByName(BuyAgainCurrencyIcon.GetCurrentSpriteDef().name.Replace("gold", "warbond"));
        } else {
            BuyAgainCurrencyIcon.spriteId = BuyAgainCurrencyIcon.GetSpriteIdByName(BuyAgainCurrencyIcon.GetCurrentSpriteDef().name.Replace("warbond", "gold"));
        }
        // For example, cost 100 and balance 250 give "100 [250 Left]".
        BuyAgainCost.text = string.Format("{0} [{1} Left]", _controller.BuyAgainCost, _controller.BuyAgainCurrencyBalance);
    }


    public void EditDeckTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        Managers.ScreenMgr.NavigateTo(TScreen.EditDeck);
    }


    public override void ClosePopup() {
        // Effects are destroyed before closing, and boughtPack is sent on every close, including
        // through Buy Again.
        ResetCardEffects();
        base.ClosePopup();
        Managers.Tutorial.SendEvent("boughtPack", "1");
    }


    public void BuyAgainTapped() {
        Managers.Audio.PlaySound(ButtonTappedSound);
        // The popup closes first, then the controller repeats its last purchase.
        ClosePopup();
        _controller.BuyAgain();
    }

    protected virtual void OnTimer() {
        _timer.StopTimer();

        // Taken after RepositionCards: world positions become the flight targets, and local
        // positions are used by ForceToOrigins.
        _cardOrigins = new Vector3[CardSlots.Length];
        _cardOriginsLocal = new Vector3[CardSlots.Length];
        for (int i = 0; i < CardSlots.Length; i++) {
            _cardOrigins[i] = CardSlots[i].transform.position;
            _cardOriginsLocal[i] = CardSlots[i].transform.localPosition;
        }

        // Without a pack image the completion handler is called directly with clip 0, so cards
        // start flying at once; the open sound plays either way.
        if(PackImage.gameObject.activeSelf) {
            PackAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate);
            PackAnimation.Play();
        } else {
            AnimationCompleteDelegate(PackAnimation, 0);
        }
        
        Managers.Audio.PlaySound(PackOpenSound);
    }


    protected virtual void ForceToOrigins() {
        for (int i = 0; i < CardSlots.Length; i++) {
            iTween.Stop(CardSlots[i].gameObject);
            CardSlots[i].transform.localPosition = _cardOriginsLocal[i];
        }
    }


    protected virtual void SetupCardAnimation() {
        _animCompleteCount = 0;
        _animTotalCount = _cards.Count;
        CardFaceDown.gameObject.SetActive(true);
        PositionCardOverPack();
        HideAllCards();
    }


    protected virtual void PositionCardOverPack() {
        CardFaceDown.transform.position = ScreenUtil.ToWholeVector(new Vector3(AnimationOrigin.transform.position.x, AnimationOrigin.transform.position.y, CardFaceDown.transform.position.z));
    }


    protected virtual void AnimateToOrigins(int index) {
        // An index past the last slot ends the sequence and shows the buttons.
        if(index >= CardSlots.Length) {
            EnableUI();
            return;
        }
        // On the last card's flight the pack shows PackEmptySpriteName, but only when a pack image
        // is displayed.
        if(PackImage.gameObject.activeSelf && index == _cards.Count - 1) {
            PackAnimation.spriteId = PackAnimation.GetSpriteIdByName(PackEmptySpriteName);
        }
        PositionCardOverPack();

        Hashtable ht = new Hashtable();
        // Targets the slot's world position plus the face-down sprite's extents. The card moves
        // linearly over AnimationTime, then OnCardAnimationComplete is called on this object.
        ht.Add("x", _cardOrigins[index].x + CardFaceDown.GetBounds().extents.x);
        ht.Add("y", _cardOrigins[index].y + CardFaceDown.GetBounds().extents.y);
        ht.Add("time", AnimationTime);
        ht.Add("transition", "linear");
        ht.Add("onCompleteTarget", gameObject);
        ht.Add("oncomplete", "OnCardAnimationComplete");

        iTween.MoveTo(CardFaceDown.gameObject, ht);
    }


    /// <summary>
    /// iTween callback. _animCompleteCount is the slot just reached and counts up to the card
    /// count. Rarity 1 and unknown values play the common sound, rarity 2 and 3 the rare one.
    /// </summary>
    protected virtual void OnCardAnimationComplete() {
        // After each flight the face-down card snaps back over the pack, and the slot loaded in
        // DisplayCards is revealed.
        PositionCardOverPack();
        CardSlots[_animCompleteCount].Show();
        switch(CardSlots[_animCompleteCount].CardData.Rarity) {
            case 1:
                Managers.Audio.PlaySound(CardRevealCommonSound);
                break;
            case 2:
                Managers.Audio.PlaySound(CardRevealRareSound);
                break;
            case 3:
                Managers.Audio.PlaySound(CardRevealRareSound);
                break;
            case 4:
                Managers.Audio.PlaySound(CardRevealEpicSound);
                break;
            default:
                Managers.Audio.PlaySound(CardRevealCommonSound);
                break;
        }
        _animCompleteCount++;
        // With 3 cards, the first two completions start the flights to slots 1 and 2, and the
        // third shows the buttons.
        if(_animCompleteCount < _animTotalCount) {
            AnimateToOrigins(_animCompleteCount);
        } else {
            EnableUI();
            Managers.Tutorial.SendEvent("boughtPackPopup", "1");
            EnableUI();
        }
    }


    protected virtual void EnableUI() {
        CardFaceDown.gameObject.SetActive(false);
        OKButton.gameObject.SetActive(true);
        // Edit Deck stays hidden during the tutorial; OpenPopupWithCards hides all three buttons
        // at each opening.
        if(!Managers.Tutorial.InTutorial) {
            EditDeckButton.gameObject.SetActive(true);
        }
        BuyAgainButton.gameObject.SetActive(_canBuyAgain);
        BuyAgainCost.gameObject.SetActive(_canBuyAgain);
    }

    protected virtual void ResetCardEffects() {
        // Destroys the effects of the previous opening and starts a new list.
        if(_effectInstances == null) {
            _effectInstances = new List<Transform>();
        }
        foreach(Transform effect in _effectInstances) {
            Destroy(effect.gameObject);
        }
        _effectInstances = new List<Transform>();
    }

    protected virtual void AttachCardEffect(UICard card, Transform effectTemplate) {
        // Below medium effects quality no effect is created.
        if (Managers.Effects.GetDeviceQuality() < Device.EffectsMedium) {
            return;
        }
        if (_effectInstances == null) {
            _effectInstances = new List<Transform>();
        }
        Transform newEffect = (Transform)Instantiate(effectTemplate);
        newEffect.parent = card.transform;
        newEffect.localPosition = new Vector3(80, 110, -100);
        _effectInstances.Add(newEffect);
    }


    protected virtual void DisplayCards() {
        ResetCardEffects();
        int cardIndex = 0;
        // Since SortCards ran first, slots fill from the lowest rarity to the highest. Every card
        // gets RevealEffect when it is set, and rarities 2, 3 and 4 add the uncommon, rare and
        // legendary effects. Cards beyond the slot count are not shown.
        foreach(Card card in _cards) {
            if(RevealEffect != null) {
                AttachCardEffect(CardSlots[cardIndex], RevealEffect);
            }
            CardSlots[cardIndex].LoadCard(card);
            CardSlots[cardIndex].ShowInventoryOwned = false;
            // Marks the card new when Managers.Deck reports its ID as never owned.
            CardSlots[cardIndex].IsNew = Managers.Deck.IsNeverOwnedCard(card.ID);
            CardSlots[cardIndex].Refresh(true);
            CardSlots[cardIndex].Show();

            if (CardSlots[cardIndex].CardData.Rarity == 2)
            {
                AttachCardEffect(CardSlots[cardIndex], UncommonCardEffect);
            }
            else if (CardSlots[cardIndex].CardData.Rarity == 3)
            {
                AttachCardEffect(CardSlots[cardIndex], RareCardEffect);
            }
            else if (CardSlots[cardIndex].CardData.Rarity == 4)
            {
                AttachCardEffect(CardSlots[cardIndex], LegendaryCardEffect);
            }
            
            cardIndex++;
            if(cardIndex >= CardSlots.Length) {
                break;
            }

        }
    }


    protected virtual void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
        // The order matters. Sorting first lines slot i up with the i-th card by rarity.
        // DisplayCards shows the slots, and SetupCardAnimation hides them again so each one is
        // revealed by its flight.
        SortCards();
        DisplayCards();
        SetupCardAnimation();
        AnimateToOrigins(0);
    }


    protected virtual void SortCards() {
        // Ascending by Rarity, so 3, 1, 4 become 1, 3, 4; List.Sort is not stable, so cards with
        // equal rarity may swap.
        _cards.Sort(delegate(Card x, Card y) {
            return x.Rarity.CompareTo(y.Rarity);
        });
    }

}
