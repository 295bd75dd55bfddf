/*
 * Manages the player's combat hand as a popup whose open or closed state is set by its z position.
 * It keeps a dictionary of hand cards that AddCardToHand and RemoveCardFromHand update. ShowHand
 * moves the popup on screen and Refresh loads those cards into the slots. Finger drag events pick
 * a slot card and carry it under the finger. On release the card is either returned to its slot or
 * played: it is removed from the hand, the hand is hidden and COMBAT_CARD_SELECTED is broadcast
 * with the drop point. An optional once-a-second countdown shows the time left. Start creates the
 * dictionary and the timer, so calls that use either depend on Start having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;

//describes the cards that fly out of the player's hand as buttons
[AddComponentMenu("Tyrant/Combat/Hand Popup")]
public class CombatHandPopup : MonoBehaviour
{
    public AudioClip UIButtonTappedSound;
    public AudioClip CardSelectedSound;
    public CombatCard[] CardSlots;
    public Popup SurrenderConfirmPopup;
    public Transform DeckOrigin;
    public tk2dTextMesh TimeRemainingSlot;
    public bool ShowTimeRemaining;
    public int TimeRemainingStartSeconds = 60;
    public Transform CardEffect;

    /// <summary>
    /// Maps each card's unique ID, as a string, to its card ID, as a string. Adding a unique ID
    /// that is already present overwrites its card ID rather than adding a second entry. Refresh
    /// fills the slots in this dictionary's enumeration order.
    /// </summary>
    protected Dictionary<string, string> _cards;
    /// <summary>
    /// Filled only once, in SetupDestPositions, from the slots' world positions with z forced to
    /// -510.
    /// </summary>
    protected Vector3[] _destPositions;
    protected tk2dCameraAnchor _anchor;
    protected LocalTimer _timer;
    /// <summary>
    /// Holds the DateTime.Now ticks taken in ResetTimer. OnTimer works out the time left from the
    /// real elapsed time, so a delayed tick does not make the countdown drift.
    /// </summary>
    protected long _timerStartTime;
    protected int _currentTimeRemaining;
    protected bool _skipAnimations;
    /// <summary>
    /// SetupDestPositions overwrites this on every loop pass, so it ends up holding the rotation of
    /// the last slot. MoveCard uses it as the starting rotation for every card.
    /// </summary>
    protected Quaternion _startRotation;
    protected Vector3 _startDragPos;
    protected bool _isDragging;
    /// <summary>
    /// -1 means no finger owns a drag; DragEnd ignores any finger other than the one stored here.
    /// </summary>
    protected int _dragFingerIndex = -1;
    protected CombatCard _selectedCard;
    /// <summary>
    /// Set once a card is played and cleared only by OpenPopup, so the drag handlers do nothing
    /// until the hand is opened again.
    /// </summary>
    protected bool _cardPlayed;
    protected Transform[] _cardEffects;

    /// <summary>
    /// OpenPopup sets z to -500 and ClosePopup sets it to 1000, so any z below 1000 counts as open.
    /// </summary>
    protected virtual bool IsOpen
    {
        get { return transform.position.z < 1000; }
    }

    private void Awake()
    {
        // Subscribed here and removed in OnDestroy; the handler has no body.
        Messenger.AddListener("SCREEN_ANCHORED",new Callback(OnScreenAnchored));
    }

    private void Start()
    {
        _anchor = this.gameObject.GetComponent<tk2dCameraAnchor>();
        // Requires a tk2dCameraAnchor on the same object; GetComponent returns null otherwise and
        // this line would throw.
        _anchor.enabled = true;
        // The timer calls OnTimer once per second after ResetTimer starts it, and HideHand stops
        // it.
        _timer = this.gameObject.AddComponent<LocalTimer>();
        _timer.Interval = 1.0f;
        _timer.NotifyMethod = "OnTimer";
        _cards = new Dictionary<string,string>();
        CreateCardEffects();
        InitCards();
        // Parks the popup at z 1000, so the hand starts closed until ShowHand.
        this.ClosePopup();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("SCREEN_ANCHORED",new Callback(OnScreenAnchored));    
    }

    /// <summary>
    /// Drag handlers are attached only while the component is enabled and are detached in
    /// OnDisable.
    /// </summary>
    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;           
    }

    protected void OnScreenAnchored()
    {
    }

    protected void CreateCardEffects()
    {
        foreach(CombatCard card in CardSlots)
        {
            // Creates one effect instance per slot, parented to the card's center and placed 110
            // units along local z.
            Transform fx = (Transform)Instantiate(CardEffect);
            fx.parent = card.CardCenter;
            fx.localPosition = new Vector3(0f, 0f, 110f);
        }
    }

    protected void RejectSelected()
    {
        // Returns the card to the local position captured when the drag began.
        _selectedCard.transform.localPosition = _startDragPos;
    }

    /// <summary>
    /// Returns the card to its slot unless the hand is open and the card is active. The drop point
    /// is read before the card snaps back to its start position, and it travels with the selection
    /// broadcast.
    /// </summary>
    protected void PlaySelected()
    {
        // Re-checks IsOpen because the hand can close while a card is still being dragged.
        if(IsOpen && _selectedCard.IsActive)
        {
            _cardPlayed = true;
            Managers.Audio.PlaySound(CardSelectedSound);
            _selectedCard.Hide();
            Vector3 dropPosition = _selectedCard.transform.position;
            // Snaps the card back to its slot only after the drop point has been read, because the
            // broadcast needs the position where the card was released.
            _selectedCard.transform.localPosition = _startDragPos;
            OnChooseHandCard(_selectedCard.UniqueID, dropPosition);
            Managers.Tutorial.SendEvent("playedCard", "1");
            Managers.Tutorial.SendEvent("cardInField", _selectedCard.CardID.ToString());
            // Sends 1 only when the card has a delay and no tutorial message is waiting; every
            // other case sends 0.
            if(_selectedCard.CardData.HasDelay && !Managers.Tutorial.HasMessagePending)
            {
                Managers.Tutorial.SendEvent("cardHasDelay", "1");
            }
            else
            {
                Managers.Tutorial.SendEvent("cardHasDelay", "0");   
            }
            if (!_skipAnimations)
            {
                foreach (Tyrant.Data.CardSkill data in _selectedCard.CardData.Skills)
                {
                    Managers.Tutorial.SendEvent("playedSkill", data.SkillID);
                }
            }
            Debug.Log("selected card id: " + _selectedCard.UniqueID);
        }
        else
        {
            RejectSelected();
        }
    }

    /// <summary>
    /// Picks a card from the hand at random and plays it with a zero drop position. The hand must
    /// hold at least one card, because with an empty list Random.Range(0, 0) returns 0 and list[0]
    /// throws.
    /// </summary>
    public void PlayRandomCard()
    {
        var list = new List<int>();
        foreach(KeyValuePair<string, string> pair in _cards)
        {
            list.Add(pair.Key.ToInt());   
        }
        // The integer Random.Range excludes its maximum. With 3 cards the index is therefore 0, 1
        // or 2.
        OnChooseHandCard(list[Random.Range(0, list.Count)], Vector3.zero);
        HideCards();
    }

    private void InitCards()
    {
        for (int i = 0; i < CardSlots.Length; i++)
        {
        }
    }

    private void HideCards()
    {
        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardSlots[i].Hide();
        }
    }

    /// <summary>
    /// Runs only on the first Refresh, so the slot positions captured then are reused from then on.
    /// </summary>
    private void SetupDestPositions()
    {
        if (_destPositions != null)
        {
            return;
        }
        _destPositions = new Vector3[CardSlots.Length];
        for (int i = 0; i < CardSlots.Length; i++)
        {
            _destPositions[i] = CardSlots[i].transform.position;
            _destPositions[i].z = -510;
            _startRotation = CardSlots[i].transform.localRotation;
        }
    }

    /// <summary>
    /// Hides every slot, then refills the slots from _cards in enumeration order. With 3 cards and
    /// 5 slots, slots 0 to 2 are loaded and slots 3 and 4 stay hidden. With 7 cards, slots 0 to 4
    /// are filled and the last two cards are not shown, although slotIndex keeps counting past
    /// them.
    /// </summary>
    public void Refresh()
    {
        HideCards();
        SetupDestPositions();
        var slotIndex = 0;
        foreach(KeyValuePair<string, string> pair in _cards)
        {
            int cardUID = pair.Key.ToInt();
            int cardID = pair.Value.ToInt();
            // Checked before LoadCard, so it compares against the unique IDs left from the
            // previous fill. A card already shown in any slot, even a different one, is not
            // animated again.
            bool cardIsNew = IsCardNew(cardUID);
            if (slotIndex < CardSlots.Length)
            {
                CardSlots[slotIndex].LoadCard(cardUID, cardID);
                CardSlots[slotIndex].Show();
                if (cardIsNew)
                {
                    Vector3 dest = _destPositions[slotIndex];
                    MoveCard(this.CardSlots[slotIndex], dest);
                }
            }
            slotIndex++;
        }
    }

    private bool IsCardNew(int cardUID)
    {
        for (int i = 0; i < CardSlots.Length; i++)
        {
            if (CardSlots[i].UniqueID == cardUID)
                return false;
        }
        return true;
    }

    public void AddCardToHand(int cardUID, int cardID)
    {
        if (_cards.ContainsKey(cardUID.ToString()))
        {
            _cards[cardUID.ToString()] = cardID.ToString();
        }
        else
        {
            _cards.Add(cardUID.ToString(), cardID.ToString());

        }
    }

    /// <summary>
    /// Removing a unique ID that is not in the hand does nothing.
    /// </summary>
    public void RemoveCardFromHand(int cardUID)
    {
        if(_cards.ContainsKey(cardUID.ToString()))
        {
            _cards.Remove(cardUID.ToString());
        }

    }

    /// <summary>
    /// Shared by the drag-to-play path and PlayRandomCard: the card leaves the hand dictionary, the
    /// hand closes and stops its timer, and listeners receive the unique ID and the drop point.
    /// </summary>
    public void OnChooseHandCard(int cardUID, Vector3 dropPosition)
    {
        RemoveCardFromHand(cardUID);
        HideHand();
        Messenger<int, Vector3>.Broadcast("COMBAT_CARD_SELECTED", cardUID, dropPosition);
    }

    public virtual void ShowHand()
    {
        // Returns early when already open, so a repeated call neither resets the timer nor
        // refreshes the slots.
        if (IsOpen)
            return;
        if(ShowTimeRemaining)
        {
            ResetTimer();
        }
        else
        {
            // Unlike ResetTimer, this branch does not check TimeRemainingSlot for null, so the
            // label must be assigned whenever ShowTimeRemaining is false.
            TimeRemainingSlot.gameObject.SetActive(false);
        }
        // Opening first clears _cardPlayed before the slots are refilled.
        OpenPopup();
        Refresh();
    }

    public virtual void HideHand()
    {
        // The timer is null if HideHand runs before Start has created it.
        if (_timer != null)
        {
            _timer.StopTimer();
        }
        ClosePopup();
    }

    protected virtual void OpenPopup()
    {
        _cardPlayed = false;
        transform.position = new Vector3(transform.position.x, transform.position.y, -500);
    }

    protected virtual void ClosePopup()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, 1000);
    }

    /// <summary>
    /// Only rotates the card: it resets the card to _startRotation, then tweens it to zero
    /// rotation. Tween time follows the combat speed setting: 1 gives 0.5 s, 2 gives 0.35 s, and
    /// any other value, such as 4, gives 0.2 s. Skipping animations sets the time to 0.
    /// </summary>
    private void MoveCard(CombatCard card, Vector3 dest)
    {
        int setting = Managers.Player.CombatSpeedSetting;
        float speed = 0.2f;
        if(setting == 1)
        {
            speed = 0.5f;
        }
        else if(setting == 2)
        {
            speed = 0.35f;
        }

        if(_skipAnimations)
        {
            speed = 0f;
        }
        card.gameObject.transform.localRotation = _startRotation;
        Hashtable args = new Hashtable();
        args.Add("rotation", new Vector3(0, 0, 0));
        args.Add("time", speed);
        args.Add("easetype", "linear");
        args.Add("onCompleteTarget", this.gameObject);
        args.Add("oncomplete", "OnMoveCardComplete");
        iTween.RotateTo(card.gameObject, args);
    }

    /// <summary>
    /// When a card's tween finishes, each slot is tagged as tutorial element cardInHand1,
    /// cardInHand2 and so on, numbered from one.
    /// </summary>
    private void OnMoveCardComplete()
    {
        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardSlots[i].SetTutorialElement("cardInHand" + (i + 1), TPromptOrientation.PointingUp);
        }

    }

    /// <summary>
    /// Casts a ray through every collider under the screen point and keeps the hit card with the
    /// smallest z, which is the one nearest the camera. A card is returned only if the ray also hit
    /// this popup's own collider.
    /// </summary>
    protected CombatCard PickCard(Vector2 screenPos)
    {
        Ray r = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit[] hits = Physics.RaycastAll(r, Mathf.Infinity);
        var i = 0;
        CombatCard card = null;
        bool isInside = false;
        while(i < hits.Length)
        {
            RaycastHit hit = hits[i];
            if(hit.collider.gameObject == this.gameObject)
            {
                isInside = true;
            }
            CombatCard cc = hit.collider.GetComponent<CombatCard>();
            if(cc)
            {
                if(card == null || (card.transform.position.z > cc.transform.position.z))
                {
                    card = cc;
                }
            }
            i++;
        }
        return isInside ? card : null;
    }

    private void ResetTimer()
    {
        if(TimeRemainingSlot != null)
        {
            TimeRemainingSlot.text = string.Format("{0}s", TimeRemainingStartSeconds);
            TimeRemainingSlot.color = Color.white;
            TimeRemainingSlot.gameObject.SetActive(true);
        }
        // Stores the start as wall-clock ticks; see OnTimer.
        _timerStartTime = System.DateTime.Now.Ticks;
        _timer.StartTimer();
    }

    private void OnTimer()
    {
        if(TimeRemainingSlot == null)
        {
            return;
        }

        // Elapsed time is truncated to whole seconds, then clamped. Example: with a start of 60
        // and 52.7 s elapsed, (int)52.7 = 52, so 8 s remain. The result never drops below 0 or
        // goes above the start value.
        System.TimeSpan span = new System.TimeSpan(System.DateTime.Now.Ticks - _timerStartTime);
        _currentTimeRemaining = Mathf.Clamp(TimeRemainingStartSeconds - (int)span.TotalSeconds, 0, TimeRemainingStartSeconds);

        TimeRemainingSlot.text = string.Format("{0}s", _currentTimeRemaining);
        // From 10 s down, the label alternates colour each second: even seconds are white and odd
        // ones red. For example, 8 is white and 7 is red.
        if (_currentTimeRemaining <= 10)
        {
            if (_currentTimeRemaining % 2 == 0)
            {
                TimeRemainingSlot.color = Color.white;
            }
            else
            {
                TimeRemainingSlot.color = Color.red;
            }      
        }
        else
        {
            TimeRemainingSlot.color = Color.white;
        }

        // Broadcast on every tick while 2 or fewer seconds remain, which is at 2, 1 and 0.
        if(_currentTimeRemaining <= 2)
        {
            Messenger.Broadcast("COMBAT_ESCALATE_POLLING");
        }

        // Stops the timer once it reaches zero, so the display freezes at 0s.
        if(_currentTimeRemaining <= 0)
        {
            _timer.StopTimer();
        }
    }

    /// <summary>
    /// Compares the card's unique ID against every slot, without checking whether the slot is
    /// shown.
    /// </summary>
    private bool IsHandCard(UICard card)
    {
        for (int i = 0; i < CardSlots.Length; i++)
        {
            if (CardSlots[i].UniqueID == card.UniqueID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Besides storing the flag for later tweens, it zeroes the tween time on every slot that has
    /// an iTween and sends it an Update, so a running rotation jumps to its end.
    /// </summary>
    public void setSkipAnimations(bool skipAnimations)
    {
        _skipAnimations = skipAnimations;
        for(int i = 0; i < CardSlots.Length; i++)
        {
            iTween it = CardSlots[i].GetComponent<iTween>();
            if(it)
            {
                it.time = 0;
                it.SendMessage("Update");
            }
        }

    }

    #region Gesture Binding

    protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        // Starts a drag only when no tutorial message is waiting, the hand is open, nothing is
        // selected, no card has been played since opening, and no other popup is open.
        if(Managers.Tutorial.HasMessagePending)
        {
            return;
        }
        if( !IsOpen )
        {
            return;
        }
        if (_selectedCard != null)
        {
            return;
        }
        if (_cardPlayed)
        {
            return;
        }
        if (Managers.ScreenMgr.IsPopupOpen)
        {
            return;
        }

        UICard card = ScreenUtil.PickCard(null,
            fingerPos,
            true,
            true);
        // The card under the finger must also be in one of this hand's slots.
        if (card == null || !IsHandCard(card))
        {
            return;
        }
        _selectedCard = card.GetComponent<CombatCard>();
        _dragFingerIndex = fingerIndex;
        // Saved so that RejectSelected and PlaySelected can put the card back in its slot.
        _startDragPos = _selectedCard.transform.localPosition;
    }

    protected void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (_selectedCard == null)
        {
            return;
        }

        if (_cardPlayed)
        {
            return;
        }

        // Does not check the finger index. The card is placed 50 units left of and 80 below the
        // finger, at z -850, in front of the hand, and the position is passed through
        // ToWholeVector.
        Vector3 fingerWorldPos = fingerPos.ToWorldPos();
        _selectedCard.transform.position = new Vector3(fingerWorldPos.x - 50, fingerWorldPos.y - 80, -850).ToWholeVector();
    }

    protected void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (_cardPlayed)
        {
            return;
        }

        // Ignores a release from any finger other than the one that started the drag.
        if (_selectedCard == null || fingerIndex != _dragFingerIndex)
        {
            return;
        }
        _dragFingerIndex = -1;

        // Releasing over the hand's own area counts as cancelling; a release anywhere else tries
        // to play the card.
        bool overHand = ScreenUtil.IsOverContainer(gameObject, fingerPos);

        if (overHand)
        {
            RejectSelected();
        }
        else
        {
            PlaySelected();
        }
        _isDragging = false;
        // Clearing the selection lets the next drag begin.
        _selectedCard = null;
    }

    #endregion
}
