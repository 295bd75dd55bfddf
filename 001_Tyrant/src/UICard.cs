/*
 * Renders one card from its data: frame, picture, type icon, attack, health, time, skill rows, a
 * row of level pips and, for fused cards, an overlay sprite. LoadCard copies the card's stats into
 * backing fields, swaps the sprites and level icons, then calls Refresh, which writes those values
 * into the text meshes and reapplies the stored highlight and detail-open state. Because
 * _isHighlighted and _isDetailOpen persist across loads, a card that is reloaded or shown again
 * keeps its highlight and detail panel. Fading runs through an iTween value tween that calls
 * LoadingFadeCallback on each update and FadingComplete at the end; _isFading blocks a second fade
 * from starting until the first completes. Subclasses can override the stat properties, detail
 * refresh and sprite-name helpers.
 */
using System.Collections;
using Tyrant.Data;
using Tyrant.Utils;
using UnityEngine;

/// <summary>
/// Displays cards given a card ID.
/// </summary>
[AddComponentMenu ("Tyrant/Combat/UI Card")]
public class UICard : MonoBehaviour
{
 
    #region Card type description

    /// <summary>
    /// Number of level icons created per card; a card whose TotalUpgrades + 1 exceeds this shows
    /// only this many icons.
    /// </summary>
    protected const int MAX_UPGRADE_LEVELS = 6;

    /// <summary>
    /// ID of the card currently loaded; LoadCard(Card) returns early when given a card with this
    /// ID, so the same card is not rebuilt twice.
    /// </summary>
    public int CardID;
    public int UniqueID;
 
    public tk2dSprite FrameSlot;
    public tk2dSprite PictureSlot;
    public tk2dSprite CardTypeIconSlot;
 
    public tk2dTextMesh AttackNumberSlot;
    public tk2dTextMesh HealthNumberSlot;
 
    public tk2dSprite ClockIconSlot;
    public tk2dTextMesh TimeLabelSlot;
 
    public SkillDisplay[] SkillSlots;
 
    public tk2dSlicedSprite HighlightSlot;
    public UICardDetail DetailSlot;

    public bool ShowInventoryOwned;

    public string LevelIconOnSprite;
    public string LevelIconOffSprite;
    public Transform LevelIconsCenter;
    public tk2dSprite LevelIconTemplate;
    public Vector3 LevelIconOffset;

    public bool DisplayMaxLevelFX;

    //To support fused cards
    private tk2dSprite _fusionFrame;
    private string _fusionLevelOff = "icon_fused_level_empty";
    private string _fusionLevelOn = "icon_fused_level_full";
    private string _fusionOverlay = "fused_card_overlay";

    #endregion

    #region Protected variables

    protected bool _isHidden = false;
    protected Card _CardData;

    protected bool _isHighlighted = false;
    protected bool _isDetailOpen = false;

    protected float _lastZPos;
	
    protected bool _isFading = false;
    protected bool _isFaded = false;
    public float FadeSpeed = 1f;
    protected tk2dSprite[] _allSprites;
    protected tk2dTextMesh[] _allTextMeshes;
    
    protected TutorialElement _tutorialElement;

    /// <summary>
    /// Backing fields that LoadCard and Refresh read and write directly; overriding the virtual
    /// properties below does not change what those two methods display.
    /// </summary>
    protected int _attackNumber;
    protected int _healthNumber;
    protected int _timeLeft;
    protected tk2dSprite[] _levelIcons;

    #endregion

    #region Virtual properties for child classes

    protected virtual int AttackNumber
    {
        get { return _attackNumber; }
        set { _attackNumber = value; }
    }
    protected virtual int HealthNumber
    {
        get { return _healthNumber; }
        set { _healthNumber = value; }
    }
    protected virtual int TimeLeft
    {
        get { return _timeLeft; }
        set { _timeLeft = value; }
    }

    #endregion

    #region Public variables

    public Card CardData
    {
        get
        {
            return _CardData;
        }
    }

    public int Quantity { get; set; }

    #endregion

    #region Initialization

    /// <summary>
    /// Hides the highlight before any card is loaded and builds the level icons once, so
    /// RefreshLevelIcons normally finds them ready.
    /// </summary>
    protected virtual void Awake ()
    {
        _lastZPos = transform.position.z;

        Highlight(false);
        
        _tutorialElement = GetComponentInChildren<TutorialElement>();

        if (_levelIcons == null || _levelIcons.Length == 0)
        {
            CreateLevelIcons();
        }
    }

    protected virtual void Start ()
    {
    }

    /// <summary>
    /// Defaults to no message-position override, an upper-centre anchor and zero offset.
    /// </summary>
    public void SetTutorialElement(string elementID, TPromptOrientation orientation)
    {
        SetTutorialElement(elementID, orientation, false, tk2dBaseSprite.Anchor.UpperCenter, Vector2.zero);
    }

    public void SetTutorialElement(string elementID, TPromptOrientation orientation, bool overrideMessagePos, tk2dBaseSprite.Anchor messagePos, Vector2 messageOffset)
    {
        // Cards without a TutorialElement child ignore tutorial setup, and no tutorial event is
        // sent.
        if (_tutorialElement == null)
        {
            return;
        }
        
        _tutorialElement.ElementID = elementID;
        _tutorialElement.Orientation = orientation;
        _tutorialElement.OverrideMessagePosition = overrideMessagePos;
        _tutorialElement.MessagePosition = messagePos;
        _tutorialElement.MessageOffset = messageOffset;
        Managers.Tutorial.SendEvent(elementID);
    }

    public void LoadCombatStatus(CombatCard combatCard)
    {
        if (DetailSlot != null)
        {
            DetailSlot.LoadCombatStatus(combatCard);
        }
    }

    public void LoadCard (int cardID)
    {
        LoadCard(Managers.Card.GetCardByID(cardID));
    }

    /// <summary>
    /// Resetting CardID first means the same-ID check in LoadCard(Card) cannot skip this load, so
    /// the card is always redrawn with the new unique ID.
    /// </summary>
    public void LoadCard (int cardUID, int cardID)
    {
        CardID = 0; 
        UniqueID = cardUID;
        LoadCard(Managers.Card.GetCardByID(cardID));
    }

    public virtual void LoadCard (Card card)
    {
        // A null card, or one already loaded, leaves the display unchanged.
        if (card == null || CardID == card.ID)
        {
            return;
        }

        _CardData = card;
        CardID = card.ID;
        Managers.Sprite.SwapSprite(FrameSlot, TSprite.Card, GetFrameSprite());
        Managers.Sprite.SwapSprite(PictureSlot, TSprite.Card, _CardData.Picture);
        Managers.Sprite.SwapSprite(CardTypeIconSlot, TSprite.Card, GetCardTypeSprite());

        _attackNumber = _CardData.Attack;
        _healthNumber = _CardData.Health;
        _timeLeft = _CardData.Cost;

        //FUSED CARD FRAME
        if (_CardData.FusionLevel > 0)
        {
            //Only instantiate the fusion frame if its not already created
            if (_fusionFrame == null)
            {
                //Create a "sibling" card overlay
                _fusionFrame = (tk2dSprite)GameObject.Instantiate(PictureSlot);
                _fusionFrame.transform.parent = this.transform;
                _fusionFrame.transform.localPosition = new Vector3(0f, 0f, -1);
                _fusionFrame.transform.localRotation = Quaternion.identity;
                _fusionFrame.transform.localScale = Vector3.one;

                //Place all the other cards elements on top of the fusion frame
                CardTypeIconSlot.transform.localPosition = new Vector3(CardTypeIconSlot.transform.localPosition.x, CardTypeIconSlot.transform.localPosition.y, -4f);
                AttackNumberSlot.transform.localPosition = new Vector3(AttackNumberSlot.transform.localPosition.x, AttackNumberSlot.transform.localPosition.y, -4f);
                HealthNumberSlot.transform.localPosition = new Vector3(HealthNumberSlot.transform.localPosition.x, HealthNumberSlot.transform.localPosition.y, -4f);
                LevelIconsCenter.transform.localPosition = new Vector3(LevelIconsCenter.transform.localPosition.x, LevelIconsCenter.transform.localPosition.y, -4f);
            }

            _fusionFrame.gameObject.SetActive(true);
            string level = string.Empty;

            //Only 2 and 3 fused cards have different art
            if (_CardData.FusionLevel == 2 || _CardData.FusionLevel == 3)
            {
                level = _CardData.FusionLevel.ToString();
            }
            Managers.Sprite.SwapSprite(_fusionFrame, TSprite.Card, _fusionOverlay + level);
        }
        //IN CASE THE CARD WAS ALREADY UPGRADED - HIDE ANY EXISTING FUSION OVERLAY
        else if (_fusionFrame != null)
        {
            _fusionFrame.gameObject.SetActive(false);
        }

        Highlight(false);

        // Total pips are TotalUpgrades + 1, so a card with 3 upgrades at level 2 shows four icons
        // with the first two lit.
        RefreshLevelIcons(_CardData.Level, _CardData.TotalUpgrades + 1);

        Refresh(true);
    }

    #endregion

    #region Card refreshing and highlights

    /// <summary>
    /// With refreshAll false only the highlight and detail panel state are reapplied; stat texts
    /// and skill rows are left as they are.
    /// </summary>
    public virtual void Refresh(bool refreshAll = true)
    {
        if (_CardData == null)
        {
            return;
        }

        if (refreshAll)
        {
            if(HealthNumberSlot != null)
            {
                HealthNumberSlot.text = _healthNumber.ToString();
                // Health is shown only for cards that use health, attack only for assault cards or
                // a positive attack value, and the time label and clock only when the time left is
                // above zero.
                bool showHealth = _CardData != null && _CardData.UsesHealth;
                HealthNumberSlot.gameObject.SetActive(showHealth);
            }

            if (AttackNumberSlot != null)
            {
                AttackNumberSlot.text = _attackNumber.ToString();
                bool showAttack = _CardData.IsAssault || _attackNumber > 0;
                AttackNumberSlot.gameObject.SetActive(showAttack);
            }
           
            if (TimeLabelSlot != null)
            {
                TimeLabelSlot.text = _timeLeft.ToString();
                bool showTime = _timeLeft > 0;
                TimeLabelSlot.gameObject.SetActive(showTime);
                ClockIconSlot.gameObject.SetActive(showTime);
            }
           

			int idx = 0;
			// Skill slot n shows the card's skill n and surplus slots are reset; a card with more
			// skills than slots shows only as many as there are slots.
			foreach (SkillDisplay sd in SkillSlots)
			{
                if (idx < _CardData.Skills.Count)
                {
                    string description = Managers.Card.GetSkillDisplay(_CardData.ID, _CardData.Skills[idx].SkillID) ;
                    sd.SetSkill(GetSkillIconSprite(_CardData.Skills[idx].SkillID), description);
                }
                else
                {
                    sd.Reset();
                }

                sd.Refresh();
				idx++;
			}
		}

        Highlight(_isHighlighted);

        if (_isDetailOpen)
        {
            OpenDetail();
        } else
        {
            CloseDetail();
        }
    }

    /// <summary>
    /// Compares the displayed texts of both cards, so both must already have been refreshed;
    /// differing stats turn green and matching stats turn white. Each of this card's skill rows is
    /// highlighted when the other card has no active row with the same text.
    /// </summary>
    public void CompareTo(UICard compareTo)
    {
        if (AttackNumberSlot.text != compareTo.AttackNumberSlot.text)
        {
            AttackNumberSlot.color = Color.green;
        } else {
            AttackNumberSlot.color = Color.white;
        }

        if (HealthNumberSlot.text != compareTo.HealthNumberSlot.text)
        {
            HealthNumberSlot.color = Color.green;
        } else {
            HealthNumberSlot.color = Color.white;
        }

        if (TimeLabelSlot.text != compareTo.TimeLabelSlot.text)
        {
            TimeLabelSlot.color = Color.green;
        } else {
            TimeLabelSlot.color = Color.white;
        }

        foreach (SkillDisplay sd in SkillSlots)
        {
            sd.Highlight(!compareTo.SkillExists(sd.SkillLabel.text));
        }
    }

    public bool SkillExists(string description)
    {
        foreach (SkillDisplay sd in SkillSlots)
        {
            // Inactive skill rows are ignored, so a reset slot never matches.
            if (sd.gameObject.active && sd.SkillLabel.text == description)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clones the template six times under LevelIconsCenter, each starting with the unlit sprite;
    /// RefreshLevelIcons positions them and switches them on.
    /// </summary>
    private void CreateLevelIcons()
    {
        _levelIcons = new tk2dSprite[MAX_UPGRADE_LEVELS];

        for (int i = 0; i < MAX_UPGRADE_LEVELS; ++i)
        {
            tk2dSprite newIcon = (tk2dSprite)GameObject.Instantiate(LevelIconTemplate);
            newIcon.transform.parent = LevelIconsCenter;
            newIcon.transform.localScale = transform.localScale;
            Managers.Sprite.SwapSprite(newIcon, TSprite.UI, LevelIconOffSprite);
            _levelIcons[i] = newIcon;
        }
    }

    private void RefreshLevelIcons (int currentLevel, int totalLevels)
    {
        if (_levelIcons == null || _levelIcons.Length == 0)
        {
            CreateLevelIcons();
        }

        if (_levelIcons.Length == 0)
        {
            return;
        }

        // Centres the icon row horizontally on the frame plus LevelIconOffset.x, keeping its
        // current height and depth.
        LevelIconsCenter.localPosition = ScreenUtil.ToWholeVector(new Vector3(FrameSlot.GetBounds().center.x + LevelIconOffset.x, LevelIconsCenter.localPosition.y, LevelIconsCenter.localPosition.z));
        int iconWidth = (int)(_levelIcons[0].GetBounds().size.x * _levelIcons[0].transform.localScale.x);
        // Lays the icons out centred on zero. With iconWidth 10 and four levels, xPos = 20 + 5 =
        // 25, so the start is -25 and the icons land at -15, -5, 5 and 15, each one width right of
        // the last.
        int xPos = (iconWidth * totalLevels) / 2;
        
        xPos += (iconWidth / 2);
        
        Vector3 nextPosition = new Vector3(-xPos, 0, 0);
        
        int index = 1;
        foreach(tk2dSprite icon in _levelIcons)
        {
            // Icons past the card's level count are hidden; an icon is lit when currentLevel is at
            // least its 1-based index, with fused cards using the fused icon pair instead of the
            // normal one.
            if (index > totalLevels)
            {
                icon.gameObject.SetActive(false);
            } else
            {
                string skinName; 
                if (CardData.FusionLevel == 0)
                {
                    skinName = currentLevel >= index ? LevelIconOnSprite : LevelIconOffSprite;
                }
                else
                {
                    skinName = currentLevel >= index ? _fusionLevelOn : _fusionLevelOff;
                }

                Managers.Sprite.SwapSprite(icon, TSprite.UI, skinName);
                icon.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(nextPosition.x + iconWidth, nextPosition.y, nextPosition.z));
                nextPosition = icon.transform.localPosition;
                index++;
                icon.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Displays this card.
    /// </summary>
    public virtual void Show()
    {
        // Acts only when the card is inactive; a card faded to zero frame alpha is made fully
        // opaque first so it does not reappear invisible.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);

            if (FrameSlot.color.a == 0f)
            {
                MakeOpaque();
            }

            Refresh(true);
        }
    }

    /// <summary>
    /// Hides this card.
    /// </summary>
    public virtual void Hide()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void Highlight(bool active)
    {
        // Without a highlight sprite the requested state is not recorded, so Refresh has nothing
        // to restore.
        if (HighlightSlot == null)
        {
            return;
        }

        _isHighlighted = active;

        HighlightSlot.gameObject.SetActive(active);
    }

    protected void MakeOpaque()
    {
        // Stops any running tween so a fade in progress cannot lower the alpha again. Every child
        // sprite and text mesh is set to opaque white, which also clears colours such as the green
        // set by CompareTo.
        iTween.Stop(gameObject);

        Color opaqueColor = new Color(1,1,1,1f);
        tk2dSprite[] sprites = gameObject.GetComponentsInChildren<tk2dSprite>();
        tk2dTextMesh[] textMeshes = gameObject.GetComponentsInChildren<tk2dTextMesh>();

        foreach (tk2dSprite sprite in sprites)
        {
            sprite.color = opaqueColor;
        }

        foreach (tk2dTextMesh textMesh in textMeshes)
        {
            textMesh.color = opaqueColor;
        }
    }

    public void FadeIn()
    {
        FadeIn(FadeSpeed);
    }

    public void FadeIn(float time)
    {
        // The frame's alpha stands for the whole card: fading in is skipped when it is already 1,
        // fading out when it is already 0, and both are skipped while a fade is running.
        if (FrameSlot.color.a == 1 || _isFading)
        {
            return;
        }

        DoFade(0, 1, time);
    }

    public void FadeOut()
    {
        FadeOut(FadeSpeed);
    }

    public void FadeOut(float time)
    {
        if (FrameSlot.color.a == 0f || _isFading)
        {
            return;
        }
            
        DoFade(1, 0, time);
    }

    private void DoFade(float fromAlpha, float toAlpha, float time)
    {
        _isFading = true;

        RefreshFadeReferences();
        
        // iTween calls the update and completion methods by name with the tweened value, so
        // renaming LoadingFadeCallback or FadingComplete stops the fade from applying or from
        // clearing _isFading.
        Hashtable args = new Hashtable();
        args.Add("from", fromAlpha);
        args.Add("to", toAlpha);
        args.Add("time", time);
        args.Add("onupdate", "LoadingFadeCallback");
        args.Add("oncomplete", "FadingComplete");
        iTween.ValueTo(gameObject, args);
    }

    private void RefreshFadeReferences()
    {
        // Collects the child sprites and text meshes whose alpha LoadingFadeCallback sets.
        if (_allSprites != null && _allTextMeshes == null)
        {
            return;
        }

        _allSprites = gameObject.GetComponentsInChildren<tk2dSprite>();
        _allTextMeshes = gameObject.GetComponentsInChildren<tk2dTextMesh>();
    }

    protected virtual void FadingComplete()
    {
        _isFading = false;
    }

    /// <summary>
    /// Fades to a set alpha with no changes.
    /// For performance, to use many times.
    /// </summary>
    public void SetFade(float alpha)
    {
        RefreshFadeReferences();
        LoadingFadeCallback(alpha);
    }

    private void LoadingFadeCallback(float newValue)
    {
        if (_allSprites != null)
        {
            foreach (tk2dSprite sprite in _allSprites)
            {
                // Entries destroyed since they were collected are skipped; only alpha changes, so
                // each child keeps its own tint.
                if (sprite == null)
                {
                    continue;
                }

                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, newValue);
            }
        }

        if (_allTextMeshes != null)
        {
            foreach (tk2dTextMesh textMesh in _allTextMeshes)
            {
                if (textMesh == null)
                {
                    continue;
                }

                textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, newValue);
            }
        }
	}
	
    #endregion

    #region Helper methods

    /// <summary>
    /// Builds a frame name from card type and rarity, such as "card_raider_" followed by the rarity
    /// description; Righteous uses "right_" and any unrecognised type falls back to the imperial
    /// frame.
    /// </summary>
    protected string GetFrameSprite ()
    {
        //Create the sprite name
        string sprite =  "card_";

        //Add type description
        switch (_CardData.Type)
        {
            case CardType.Imperial:
                sprite += "imperial_";
                break;
            case CardType.Raider:
                sprite += "raider_";
                break;
            case CardType.Bloodthirsty:
                sprite += "bloodthirsty_";
                break;
            case CardType.Xeno:
                sprite += "xeno_";
                break;
            case CardType.Righteous:
                sprite += "right_";
                break;
            case CardType.Progenitor:
                sprite += "progenitor_";
                break;
            default:
                sprite += "imperial_";
                break;
        }

        //Add rarity
        sprite += _CardData.RarityDescription;

        return sprite;

    }

    protected string GetCardTypeDescription(int typeID)
    {
        switch(typeID)
        {
            case CardType.Imperial:
                return "Imperial";
            case CardType.Raider:
                return "Raider";
            case CardType.Bloodthirsty:
                return "Bloodthirsty";
            case CardType.Xeno:
                return "Xeno";	
            case CardType.Righteous:
                return "Righteous";	
            case CardType.Progenitor:
                return "Progenitor";
            default:
                return "Imperial";
        }
    }

    /// <summary>
    /// Assault is checked first, and a card matching none of the four types uses the assault icon;
    /// the suffix is always "common", giving names such as "icon_commander_common".
    /// </summary>
    protected virtual string GetCardTypeSprite()
    {
        string sprite = "icon_";

        if (_CardData.IsAssault)
        {
            sprite += "assault_";
        } else if (_CardData.IsCommander)
        {
            sprite += "commander_";
        } else if (_CardData.IsAction)
        {
            sprite += "action_";
        } else if (_CardData.IsStructure)
        {
            sprite += "structure_";
        }
        else
        {
            sprite += "assault_";
        }

        sprite += "common";
        return sprite;
    }
    
    protected virtual string GetSkillIconSprite(string skillName)
    {
        //convert e.g. BURNING -> burning16
        return skillName.ToLower() + "16";
    }

    #endregion

    public virtual void ToggleDetail()
    {
        if (_isDetailOpen)
        {
            CloseDetail();
        } else
        {
            OpenDetail();
        }
    }

    //This manages the showing and refreshing of the card detail
    public virtual void OpenDetail()
    {
        if (DetailSlot == null)
        {
            return;
        }

        _isDetailOpen = true;

        if (!DetailSlot.gameObject.activeInHierarchy)
        {
            DetailSlot.gameObject.SetActive(true);
            RefreshDetail();
            DetailSlot.Refresh();
        }
    }

    public virtual void CloseDetail()
    {
        if (DetailSlot == null)
        {
            return;
        }
 
        _isDetailOpen = false;

        if (DetailSlot.gameObject.activeInHierarchy)
        {
            DetailSlot.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hook that runs before DetailSlot.Refresh when the detail opens, so subclasses can fill the
    /// detail's properties first; it does nothing here.
    /// </summary>
    protected virtual void RefreshDetail()
    {
    }

}
