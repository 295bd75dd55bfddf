/*
 * Shows one skill as an icon and a label. SetSkill only stores the values, and Refresh applies
 * them and shows the object when either value is non-empty. Reset clears both values and hides the
 * object.
 */
using UnityEngine;
using Tyrant.Session;

[AddComponentMenu("Tyrant/Combat/Skill Display")]
public class SkillDisplay : MonoBehaviour
{
    public tk2dSprite Icon;
    public tk2dTextMesh SkillLabel;

    protected bool _isHidden = false;
    protected string _iconSpriteName;
    protected string _skillDescription;

    void Awake()
    {
        // Starts hidden until Refresh finds something to show.
        Hide();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Reset()
    {
        SetSkill(string.Empty, string.Empty);
        Refresh();
    }

    public void SetSkill(string iconSpriteName, string skillDescription)
    {
        _iconSpriteName = iconSpriteName;
        _skillDescription = skillDescription;
    }

    public void Highlight(bool isHighlighted)
    {
        if(isHighlighted)
            SkillLabel.color = Color.green;
        else
            SkillLabel.color = Color.white;
    }

    public void Refresh()
    {
        if(!string.IsNullOrEmpty(_iconSpriteName) || !string.IsNullOrEmpty(_skillDescription))
            Show();
        else
            Hide();

        // Empty values are not written, so a cleared display keeps its old sprite and text while
        // it is hidden.
        if(Icon != null && !string.IsNullOrEmpty(_iconSpriteName))
            Managers.Sprite.SwapSprite(Icon, TSprite.Card, _iconSpriteName);

        if(SkillLabel != null && !string.IsNullOrEmpty(_skillDescription))
            SkillLabel.text = _skillDescription;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
