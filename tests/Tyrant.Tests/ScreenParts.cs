using UnityEngine;

namespace Tyrant.Tests
{
    // Builds the objects a screen's scene would hold, with the fields the inspector would set.
    static class ScreenParts
    {
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        public static T Part<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        // A card with the slots its loading and refreshing use.
        public static T Card<T>(GameObject parent, string name) where T : UICard
        {
            T card = Part<T>(parent, name);
            card.FrameSlot = Part<tk2dSprite>(card.gameObject, "Frame");
            card.PictureSlot = Part<tk2dSprite>(card.gameObject, "Picture");
            card.CardTypeIconSlot = Part<tk2dSprite>(card.gameObject, "TypeIcon");
            card.AttackNumberSlot = Part<tk2dTextMesh>(card.gameObject, "Attack");
            card.HealthNumberSlot = Part<tk2dTextMesh>(card.gameObject, "Health");
            card.LevelIconTemplate = Part<tk2dSprite>(card.gameObject, "LevelIcon");
            card.LevelIconsCenter = Child(card.gameObject, "LevelIcons").transform;
            card.SkillSlots = new SkillDisplay[0];
            return card;
        }
    }
}
