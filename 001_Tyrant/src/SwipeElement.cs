using UnityEngine;

[AddComponentMenu("Tyrant/UI/SwipeElement")]
public class SwipeElement : GridElement
{
    public bool buttonEnabled = true;

    /// <summary>
    /// SwipeGrid sets this to true on its neighbouring-page slots.
    /// </summary>
    protected bool _isSide = false;

    public void SetSideElement(bool isSide = false)
    {
        _isSide = isSide;
    }

    /// <summary>
    /// Override this to handle tapped events.
    /// </summary>
    public virtual void OnTapped()
    {

    }
}
