using UnityEngine;
using Xunit;
using static Tyrant.Tests.ScreenParts;

namespace Tyrant.Tests
{
    // A battle turn's actions played on the battle screen's cards as BattleUIController plays them:
    // CardSkillFactory.Create(controller, skill).DoSkill(action), and the turn's status ends
    // through CombatStatusEffectFactory.
    public class CombatSkillTests
    {
        static CombatCard NewCombatCard(GameObject parent, string name)
        {
            CombatCard card = Card<CombatCard>(parent, name);
            card.CardCenter = Child(card.gameObject, "Center").transform;
            card.cardOverlay = Part<tk2dSlicedSprite>(card.gameObject, "Overlay");
            return card;
        }

        static CombatUnitPanel Unit(GameObject parent, string name)
        {
            CombatUnitPanel unit = Part<CombatUnitPanel>(parent, name);
            unit.CardSlots = new[] { NewCombatCard(unit.gameObject, "Slot 1"), NewCombatCard(unit.gameObject, "Slot 2") };
            return unit;
        }

        static CombatArea Area(GameObject parent, string name)
        {
            CombatArea area = Part<CombatArea>(parent, name);
            area.FieldUnit = Unit(area.gameObject, "FieldUnit");
            area.BaseUnit = Unit(area.gameObject, "BaseUnit");
            area.CommanderCard = NewCombatCard(area.gameObject, "Commander");
            return area;
        }

        // The battle screen, started. The controller's own object stays inactive: its Start would
        // begin a battle with the server, and the skills only use its panels.
        static BattleUIController Battle()
        {
            GameObject root = new GameObject("Battle");
            root.SetActive(false);
            BattleUIController controller = Part<BattleUIController>(root, "Controller");
            controller.gameObject.SetActive(false);
            controller.FieldPanel = Part<CombatFieldPanel>(root, "FieldPanel");
            controller.PlayerPanel = Area(root, "PlayerArea");
            controller.EnemyPanel = Area(root, "EnemyArea");
            root.SetActive(true);
            EngineLoop.Step();
            return controller;
        }

        static void Act(BattleUIController controller, string action)
        {
            ServiceCombatActionData data = new ServiceCombatActionData(new JSONObject(action));
            CardSkillFactory.Create(controller, data.SkillID).DoSkill(data);
        }

        [Fact]
        public void HealRaisesHealthAndAStrikeToZeroKillsTheCard()
        {
            using (TestGame game = TestGame.Boot())
            {
                BattleUIController battle = Battle();
                battle.PlayerPanel.PlayCard(1, 30); // Heavy Walker, health 8
                battle.EnemyPanel.PlayCard(2, 10);  // Trooper, health 4
                CombatCard walker = battle.GetCard(1), trooper = battle.GetCard(2);

                Act(battle, @"{""card_uid"":2,""skill_id"":""strike"",""targets"":[1],""value"":3}");
                Assert.Equal(5, walker.Health);
                Act(battle, @"{""card_uid"":1,""skill_id"":""heal"",""targets"":[1],""value"":2}");
                Assert.Equal(7, walker.Health);
                Act(battle, @"{""card_uid"":1,""skill_id"":""strike"",""targets"":[2],""value"":4}");
                Assert.Equal(0, trooper.Health);
                Assert.False(trooper.IsActive);
                Assert.True(walker.IsActive);
            }
        }

        // A card played to the field keeps its unit busy until it has slid into its slot.
        [Fact]
        public void UnitIsBusyWhileAPlayedCardSlides()
        {
            using (TestGame game = TestGame.Boot())
            {
                BattleUIController battle = Battle();
                battle.PlayerPanel.PlayCard(1, 30);
                Assert.True(battle.PlayerPanel.FieldUnit.IsBusy);
                Assert.True(game.RunUntil(() => !battle.PlayerPanel.FieldUnit.IsBusy, 5f));
            }
        }

        // On a field wider than the screen, the pan goes right by the overhang and back; a card cut
        // off on the right of a field already panned is brought into view.
        [Fact]
        public void FieldPansByItsOverhangAndToACutOffCard()
        {
            using (TestGame game = TestGame.Boot())
            {
                Managers.ScreenMgr.ActiveCamera.nativeResolutionWidth = Screen.width + 128;
                CombatFieldPanel field = Battle().FieldPanel;
                field.TogglePan();
                Assert.True(game.RunUntil(() => field.transform.position.x == -128, 5f));
                field.TogglePan();
                Assert.True(game.RunUntil(() => field.transform.position.x == 0, 5f));

                field.transform.position = new Vector3(-200, 0, 0);
                CombatCard card = NewCombatCard(field.gameObject, "Card");
                card.Activate();
                card.transform.localPosition = new Vector3(950, 0, 0);
                field.PanTo(card);
                Assert.True(game.RunUntil(() => card.transform.position.x == 680, 5f));
            }
        }

        [Fact]
        public void StatusAppliedThenStoppedLeavesTheCardAsItWas()
        {
            using (TestGame game = TestGame.Boot())
            {
                // The effect prefab the effects manager holds for the rally skill and status.
                Managers.Effects.SkillEffects = new[] { (Transform)Resources.Load("FX/Rally", typeof(Transform)) };
                BattleUIController battle = Battle();
                battle.PlayerPanel.PlayCard(1, 30);
                CombatCard walker = battle.GetCard(1);
                int parts = walker.GetComponentsInChildren<Transform>().Length;

                Act(battle, @"{""card_uid"":1,""skill_id"":""rally"",""targets"":[1],""value"":2,
                    ""status"":[{""card_uid"":1,""status_flag"":""rally"",""value"":2}]}");
                Assert.Equal(2, walker.getRallied());
                Assert.Single(walker.GetComponentsInChildren<StatusEffectDisplay>());

                // The status ends as a turn's begin or end list ends it.
                CombatStatusEffectFactory.Create(battle, "rally").StopEffect(battle.GetCard(1), 2);
                Assert.Equal(0, walker.getRallied());
                Assert.True(game.RunUntil(() => walker.GetComponentsInChildren<Transform>().Length == parts, 5f));
                Assert.Empty(walker.GetComponentsInChildren<StatusEffectDisplay>());
            }
        }
    }
}
