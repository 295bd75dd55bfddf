using UnityEngine;
using Tyrant;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A game card.
/// </summary>
[AddComponentMenu("Tyrant/Combat/Combat Card")]
public class CombatCard : UICard {
	/// <summary>
	/// Marks a card with no unit loaded. Awake sets it until LoadCard assigns a real UID.
	/// </summary>
	protected const int UID_NOT_SET = -1000;
	protected const string SKILL_ICON_SUFFIX = "32";
	public Transform CardCenter;
	public bool IsActive = false;
	public CombatFloatText FloatTextTemplate;
	public tk2dSprite cardBack;
	public tk2dSlicedSprite cardOverlay;

	//internal variables
	protected int _enfeebleAmount = 0;
	protected int _protectAmount = 0;
	protected int _pauseTime = 0;
	protected int _permAttBuff = 0;
	protected int _tempAttBuff = 0;
	protected int _skillMultiplier = 1;
	protected Dictionary<string, StatusEffectDisplay> _statusEffects;
	protected Dictionary<string, Transform> _loopingEffects;

	// Represents the damage increase/decrease that needs to be applied during attack
	public int DamageModifier {
		get {
			// Positive means more damage is taken. For example, enfeeble 3 and protect 1 give +2.
			return _enfeebleAmount - _protectAmount;
		}
	}

	// Represents the damage multiplier for the skill
	public int SkillMultiplier {
		get {
			// A multiplier of 0 or below, as SetSkillBuff allows, reads as 1.
			return Mathf.Max(1, _skillMultiplier);
		}
	}

	// Returns the health of the card
	public int Health {
		get {
			return this._healthNumber;
		}
	}

	protected override void Awake() {
		base.Awake();

		// Defaults
		this.IsActive = false;
		this.UniqueID = UID_NOT_SET;
		this._statusEffects = new Dictionary<string, StatusEffectDisplay>();
		this._loopingEffects = new Dictionary<string, Transform>();
	}

	protected override void Start() {
		base.Start();
	}

	public override void Show() {
		base.Show();
		this.MakeOpaque();
	}

	public override void Hide() {
		// Clean up effects when card is hidden
		if(!this._isFading) {
			this.DestroyEffects();
			base.Hide();
		}
	}

	protected override void FadingComplete() {
		this.DestroyEffects();
		base.FadingComplete();
	}

	public override void Highlight(bool active) {
		// Only active cards should be highlighted
		if(this.IsActive) {
			base.Highlight(active);
		}
	}

	protected override string GetSkillIconSprite(string skillName) {
		return skillName.ToLower() + SKILL_ICON_SUFFIX;
	}

	/// <summary>
	/// Refreshes the attack number lest it displays the modified attack if we have any temp buffs
	/// </summary>
	public override void Refresh(bool refreshAll = true)
	{
		base.Refresh(refreshAll);
		
		// Must check for null because gold panel stuff
		if(this.AttackNumberSlot != null) {
			// Calculate the new text
			int attbonus = this._permAttBuff + _tempAttBuff;
			int finalAttack = Mathf.Max(0, this._attackNumber + this._permAttBuff + _tempAttBuff);
			this.AttackNumberSlot.text = finalAttack.ToString();

			// Check for colors (Green => buffed | Red => debuffed | White => default)
			if(attbonus > 0) {
				this.AttackNumberSlot.color = new Color(0, 1, 0, this.AttackNumberSlot.color.a); // Green
			}
			else if(attbonus < 0) {
				this.AttackNumberSlot.color = new Color(1, 0, 0, this.AttackNumberSlot.color.a); // Red
			}
			else {
				this.AttackNumberSlot.color = new Color(1, 1, 1, this.AttackNumberSlot.color.a); // White, default card attack color
			}
		}
	}

	protected override string GetCardTypeSprite() {
        string sprite = "icon_";
        if (_CardData.IsAssault) { 
            sprite += "assault_"; 
        } else if (_CardData.IsCommander) {
            sprite += "commander_";
        } else if (_CardData.IsAction) {
            sprite += "action_";
        } else if (_CardData.IsStructure) {
            sprite += "structure_";
        } else {
            sprite += "assault_";
        }
        // For example, "icon_structure_common@14px". An unrecognised type falls back to the
        // assault icon.
        sprite += "common@14px";
        return sprite;
    }

	public override void LoadCard(Tyrant.Data.Card card) {
		base.LoadCard(card);

		// Everytime we load a card, default reset everything
		this.IsActive = true;

		// Reset values
		this.ResetAttackBuff();
		this.ResetProtect();
		this.ResetSkillBuff();
		this.ResetEnfeeble();
		this._permAttBuff = 0;

		// Clear the status effect dictionaries
		this._statusEffects = new Dictionary<string, StatusEffectDisplay>();
		this._loopingEffects = new Dictionary<string, Transform>();

		// Refresh everything now
		this.Refresh(true);
	}

	/// <summary>
	/// Activates the card
	/// </summary>
	public void Activate() {
		this.IsActive = true;
	}

	/// <summary>
	/// Dectivates the card, does not hide it
	/// </summary>
	public void Deactivate() {
		this.IsActive = false;
		if(cardOverlay) {
			cardOverlay.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Kills the card and fade outs animation
	/// </summary>
	public void KillCard() {
		this.KillCard(true);
	}

	/// <summary>
	/// Kills the card
	/// </summary>
	public void KillCard(bool fade) {
		this.Highlight(false);
		this.Deactivate();
		if(fade) {
			this.FadeOut();
		}
		else {
			this.Hide();
		}
	}

	/// <summary>
	/// Resurrects a card and brings it back to life.
	/// </summary>
	public void ResurrectCard() {
		this.Activate();
		this.FadeIn();
	}

	/// <summary>
	/// Take damage effect
	/// </summary>
	public int TakeDamage(int damage) {
		// Health stays within 0 and the card maximum. With 5 health and 7 damage, the card drops
		// to 0 but shows "-7". Negative damage raises health with no float text.
		HealthNumber = Mathf.Clamp(HealthNumber - damage, 0, CardData.Health);
		if(damage > 0) {
			DisplayFloatText("-" + damage, Color.red);
		}
		Refresh(true);
		return HealthNumber;
	}

	/// <summary>
	/// Heal effect
	/// </summary>
	public void Heal(int amount) {
		// Capped at the card maximum. The float text shows the requested amount even when less was
		// restored.
		HealthNumber = Mathf.Clamp(HealthNumber + amount, 0, CardData.Health);
		if(amount > 0) {
			DisplayFloatText("+" + amount, Color.green);
		}
		Refresh(true);
	}

	/// <summary>
	/// Displays the float text animation
	/// </summary>
	private void DisplayFloatText(string text, Color color) {
		if(this.FloatTextTemplate != null) {
			CombatFloatText instance = Object.Instantiate(this.FloatTextTemplate) as CombatFloatText;
			instance.transform.parent = this.transform;
			// The z offset of -1000 puts the text in front of the skill effects, which sit in
			// steps of -40.
			instance.transform.localPosition = new Vector3(0, 0, -1000);
			instance.DoFloat(text, color);
		}
	}

	/// <summary>
	/// Adds the numeric attack buff, negative is ok
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="isPerm">If set to <c>true</c> is perm.</param>
	public void BuffAttack(int amount, bool isPerm) {
		// We can't let the attack go below 0
		if(amount < 0 && this._attackNumber + amount < 0) {
			amount = -this._attackNumber;
		}

		// Whether perm
		if(isPerm) {
			this._permAttBuff += amount;
		}
		else {
			this._tempAttBuff += amount;
		}

		// Resets text
		this.Refresh(true);
	}

	public void ResetAttackBuff() {
		this._tempAttBuff = 0;
		this.Refresh(true);
	}

	public void AddEnfeeble(int amount) {
		this._enfeebleAmount += amount;
		this.Refresh(true);
	}

	public void SetSkillBuff(int multiplier) {
		this._skillMultiplier = multiplier;
		this.Refresh(true);
	}

	public void ResetSkillBuff() {
		this._skillMultiplier = 1;
		this.Refresh(true);
	}

	public void ResetEnfeeble() {
		this._enfeebleAmount = 0;
		this.Refresh(true);
	}

	public void AddProtect(int amount) {
		this._protectAmount += amount;
		this.Refresh(true);
	}

	public void ResetProtect() {
		this._protectAmount = 0;
		this.Refresh(true);
	}

	public int getProtected() {
		return this._protectAmount;
	}

	public int getRallied() {
		return this._tempAttBuff;
	}

	public int getBerserk() {
		return this._permAttBuff;
	}

	public int getEnfeebled() {
		return this._enfeebleAmount;
	}

	public void showTimerOverlay() {
		cardOverlay.gameObject.SetActive(true);
	}

	public void DecrementTimeLeft(int amount) {
		DecrementTimeLeft(amount, true);
	}

	public void DecrementTimeLeft(int amount, bool animate) {
		//Paralyzed cards don't decrement
		if(this._pauseTime > 0) {
			this._pauseTime -= amount;
		}
		else {
			if(TimeLeft > 0) {
				TimeLeft -= amount;
				if(animate) {
					Managers.Sprite.PlayAnimation("AnimClock",
						CardCenter,
						new Vector3(0, 0, -1));
				}
			}
			showTimerOverlay();
			Refresh(true);
		}
	}

	public void PauseTimer(int amount) {
		_pauseTime += amount;
	}


	/// <summary>
	/// Adds a status label to the card
	/// </summary>
	/// <param name="statusDisplay">Status display game object</param>
	public void AddStatusDisplay(StatusEffectDisplay statusDisplay) {
		// Only one display is kept per SkillID, and a newer one replaces the older.
		if(this._statusEffects.ContainsKey(statusDisplay.SkillID)) {
			this._statusEffects[statusDisplay.SkillID] = statusDisplay;
		}
		else {
			this._statusEffects.Add(statusDisplay.SkillID, statusDisplay);
		}
	}

	/// <summary>
	/// Removes a status label from the card. This should be done on effect
	/// expiration.
	/// </summary>
	/// <param name="skillID">Skill specifier</param>
	public void RemoveStatusDisplay(string skillID) {
		if(this._statusEffects.ContainsKey(skillID)) {
			this._statusEffects.Remove(skillID);
		}
	}


	private void PositionStatusLabels() {
	}
	/// <summary>
	/// Does a combat effect like flashing the card, etc
	/// </summary>
	public void DoEffect(CombatEffect effect) {
		// If this effect is already looping, do not restart it
		if(effect.LoopForever && this._loopingEffects.ContainsKey(effect.SkillID)) {
			return;
		}

		Transform effectTransform = Managers.Effects.GetInstance(TEffect.Skill, effect.EffectName, EffectsManager.QUALITY_LOW);

		// There are valid cases where no effect is configured
		if(effectTransform == null) {
			return;
		}

		// Must make copy because of effect depth issue
		int effectCount = this.CardCenter.gameObject.GetComponentsInChildren<Transform>().Count() + 1;

		effectTransform.parent = this.CardCenter;
		effectTransform.localPosition = new Vector3(0, 0, effectCount * -40);

		// Child looping anims
		if(effect.LoopForever) {
			this._loopingEffects.Add(effect.SkillID, effectTransform);
		}
		else {
			// One-shot effects remove themselves after Duration seconds. Looping ones last until
			// StopEffect or DestroyEffects.
			Destroy(effectTransform.gameObject, effect.Duration);
		}
	}

	/// <summary>
	/// Stops the effect.
	/// </summary>
	/// <param name="skillID">Skill identifier.</param>
	public void StopEffect(string skillID) {
		if (!this._loopingEffects.ContainsKey(skillID)) {
			return;
		}
		Object.Destroy(this._loopingEffects[skillID].gameObject);
		this._loopingEffects.Remove(skillID);
	}

	private void DestroyEffects() {
		this._statusEffects = new Dictionary<string, StatusEffectDisplay>();
		this._loopingEffects = new Dictionary<string, Transform>();
		Transform[] components = this.CardCenter.GetComponentsInChildren<Transform>();
		foreach(Transform instance in components) {
			// GetComponentsInChildren also returns CardCenter itself, which must survive.
			if (instance.gameObject != this.CardCenter.gameObject) {
				Destroy(instance.gameObject);
			}
		}
	}
}
