/*
 * Text panel that describes a card: title, description, owned quantity, attack, health and a
 * skills block that can be prefixed with combat status effects. Callers set the string properties
 * and then call Refresh, which writes the texts, grows the frame to fit the skills text and moves
 * the panel according to the screen zone of its parent. The frame's first size and position are
 * captured on the first resize and serve as the base for later placement. LoadCombatStatus must
 * run before Refresh for status effects to appear above the skills.
 */
using UnityEngine;
using Tyrant.Utils;

/// <summary>
/// Displays description for a card record
/// </summary>
[AddComponentMenu ("Tyrant/Combat/UI Card Detail")]
public class UICardDetail : MonoBehaviour
{
	public tk2dSlicedSprite FrameSlot;
	public tk2dTextMesh CardTitleSlot;
	public tk2dTextMesh CardDescriptionSlot;
    public tk2dTextMesh InventoryQuantitySlot; 

	public tk2dTextMesh AttackSlot;
	public tk2dTextMesh HealthSlot;
    public tk2dTextMesh SkillsSlot;

    public tk2dSlicedSprite LevelIndicator;

    public float DetailTextWidth = 180f;
    public float Padding = 10f;
    protected Vector2 _origSize;
    protected Vector3 _origPosition;
    protected string statusEffects;

    protected virtual void ResizeToContent()
    {
        // The skills label sits below the panel origin, so negating its y gives its distance from
        // the top; adding the label's mesh height and Padding gives the height needed to contain
        // it.
        float skillsLabelY = SkillsSlot.transform.localPosition.y * -1f, 
            skillsLabelHeight = SkillsSlot.GetComponent<MeshFilter>().sharedMesh.bounds.size.y;

        float size = skillsLabelY + skillsLabelHeight + Padding;

        //minimum size
        if (size < 220)
        {
            size = 220;
        }

        //Initial card detail size
        if (_origSize.x == 0)
        {
            _origSize = FrameSlot.dimensions;
            _origPosition = FrameSlot.transform.localPosition;
        }

        if (LevelIndicator != null)
        {
            LevelIndicator.transform.localPosition = ScreenUtil.ToWholeVector(
                new Vector3(LevelIndicator.transform.localPosition.x, -size, -10));
        }

        // Height is kept between the skills label's offset and 700.
        FrameSlot.dimensions = new Vector2(FrameSlot.dimensions.x, Mathf.Clamp(size, skillsLabelY, 700));
    }

    protected virtual void PositionToZone()
    {
        // Panels in the lower half move up by however much the frame grew past its original
        // height, and panels on the right are placed to the left of the card.
        ScreenUtil.TScreenZone zone = ScreenUtil.ToZone(transform.parent.position, Managers.ScreenMgr.ScreenWidth, Managers.ScreenMgr.ScreenHeight);
        float heightDifference = FrameSlot.dimensions.y < _origSize.y ? 0f : Mathf.Abs(_origSize.y - FrameSlot.dimensions.y);

        if (zone == ScreenUtil.TScreenZone.LowerLeft)
        {
            transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(_origPosition.x, _origPosition.y + heightDifference, transform.localPosition.z));

        } else if (zone == ScreenUtil.TScreenZone.LowerRight)
        {
            // Example: a 200-wide frame at scale 1 is placed at x -210, its full width plus a 10
            // unit gap to the left.
            transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(-1 * FrameSlot.dimensions.x * FrameSlot.transform.localScale.x - 10, _origPosition.y + heightDifference, transform.localPosition.z));
        
        } else if (zone == ScreenUtil.TScreenZone.UpperLeft)
        {
            transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(_origPosition.x, _origPosition.y, transform.localPosition.z));
        
        } else if (zone == ScreenUtil.TScreenZone.UpperRight)
        {
            transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(-1 * FrameSlot.dimensions.x * FrameSlot.transform.localScale.x - 10, _origPosition.y, transform.localPosition.z));
        }
    }

	public string CardTitle { get; set; }
	public string CardDescription { get; set; }
    public int InventoryQuantity { get; set; }
	public string Attack { get; set; }
	public string Health { get; set; }
	public string Skills { get; set; }

    void Awake()
    {
    }

    void Start()
    {
    }

    public void Refresh ()
    {
        if (SkillsSlot != null)
        {
            SkillsSlot.text = statusEffects + Skills;
        }

        if (CardTitleSlot != null) {
            CardTitleSlot.text = CardTitle;
        }

        if (CardDescriptionSlot != null) {
            CardDescriptionSlot.text = CardDescription;
        }

        if (InventoryQuantitySlot != null) {
            // A quantity of zero shows nothing; three shows "x3".
            InventoryQuantitySlot.text = (InventoryQuantity == 0 ? string.Empty: "x" + InventoryQuantity);
        }
        
        if (AttackSlot != null) {
            AttackSlot.text = "Attack: " + Attack;
        }

        if (HealthSlot != null) {
            HealthSlot.text = "Health: " + Health;            
        }
        
        ResizeToContent();
        PositionToZone();
    }

    private string addStatusEffect(string name, int val)
    {
        // Non-positive values add nothing, so only active effects are listed, each on its own line
        // as "Name: value".
        if (val > 0)
            return name + ": " + val + "\n";
        return string.Empty;
    }
    
    public void LoadCombatStatus(CombatCard combatCard)
    {
        // Cleared on every call, so a null combat card removes the effects of the previous card.
        statusEffects = string.Empty;
        if (combatCard == null)
            return;
        
        statusEffects += addStatusEffect("Berserked", combatCard.getBerserk());
        statusEffects += addStatusEffect("Rallied", combatCard.getRallied());
        statusEffects += addStatusEffect("Protected", combatCard.getProtected());
        statusEffects += addStatusEffect("Enfeebled", combatCard.getEnfeebled());

        // A blank line separates any listed effects from the skills text that Refresh appends
        // after them.
        if(statusEffects.Length > 0)
            statusEffects += "\n";
    }
}
