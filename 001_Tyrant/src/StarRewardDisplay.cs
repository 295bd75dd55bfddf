/*
 * Shows a star rating by giving each star sprite the on sprite when its index is below maxStar and
 * the off sprite otherwise.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Missions/Star Display")]
public class StarRewardDisplay : MonoBehaviour
{
    public tk2dSprite[] Stars;
    public string StarOnSpriteName;
    public string StarOffSpriteName;
    private void Start() {}

    /// <summary>
    /// A maxStar of 0 or less turns every star off, and one above Stars.Length turns every star on;
    /// 2 with three stars gives on, on, off.
    /// </summary>
    public void Refresh(int maxStar)
    {
        for (int i = 0; i < Stars.Length; i++)
        {
            if (i < maxStar)
            {
                Stars[i].spriteId = Stars[i].GetSpriteIdByName(StarOnSpriteName);
            }
            else
            {
                Stars[i].spriteId = Stars[i].GetSpriteIdByName(StarOffSpriteName);
            }
        }
    }
}
