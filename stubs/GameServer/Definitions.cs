// Stands in for the game server's card, mission, item, blueprint, recipe and card-level tables:
// they are read from the same XML files the game downloads, so both sides agree on every id.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace StandInServer
{
    public class CardDef
    {
        public int Id, BaseId, PreviousId, Level, Attack, Health, Cost, Rarity, Faction;
        public string Name;
        public List<SkillDef> Skills;

        public bool IsCommander { get { return Id >= 1000 && Id < 2000; } }

        // The x of the card's skill of that id; 0 without it.
        public int Skill(string id)
        {
            return Skills.Where(s => s.Id == id).Sum(s => s.X);
        }
    }

    // A card's <skill id x all>.
    public class SkillDef
    {
        public string Id;
        public int X, All;
    }

    public class MissionDef
    {
        // Kind is the element the mission came from: "mission", "lockedMission" or "portal".
        public string Kind, Name;
        public int Id, LocationId, ReqId, Energy, Xp, Money, CommanderId, Gold, CardReward, ItemReward;
        public List<int> Deck = new List<int>();
    }

    public class BlueprintDef
    {
        public int Id, CardId, Req;
        public Dictionary<int, int> Items = new Dictionary<int, int>();
    }

    public class RecipeDef
    {
        public int CardId;
        public Dictionary<int, int> Cards = new Dictionary<int, int>();
    }

    public class CardLevelDef
    {
        public int Level, Rarity, Salvage, SpCost, ItemId, ItemAmount;
    }

    public class Definitions
    {
        public readonly Dictionary<int, CardDef> Cards = new Dictionary<int, CardDef>();
        public readonly Dictionary<int, MissionDef> Missions = new Dictionary<int, MissionDef>();
        public readonly Dictionary<int, string> Items = new Dictionary<int, string>();
        public readonly Dictionary<int, BlueprintDef> Blueprints = new Dictionary<int, BlueprintDef>();
        public readonly Dictionary<int, RecipeDef> Recipes = new Dictionary<int, RecipeDef>();
        public readonly List<CardLevelDef> CardLevels = new List<CardLevelDef>();

        public Definitions(string folder)
        {
            foreach (XElement unit in Load(folder, "cards.xml").Elements("unit")) {
                CardDef card = new CardDef {
                    Id = Int(unit, "id"), Name = (string)unit.Element("name"), Level = 1,
                    Attack = Int(unit, "attack"), Health = Int(unit, "health"), Cost = Int(unit, "cost"),
                    Rarity = Int(unit, "rarity"), Faction = Int(unit, "type"), Skills = Skills(unit)
                };
                card.BaseId = card.Id;
                Cards[card.Id] = card;
                // Each upgrade is a card of its own; what it leaves out comes from the step before (its
                // skills, if it names any, replace those before).
                foreach (XElement upgrade in unit.Elements("upgrade")) {
                    CardDef previous = card;
                    List<SkillDef> skills = Skills(upgrade);
                    card = new CardDef {
                        Id = Int(upgrade, "card_id"), BaseId = previous.BaseId, PreviousId = previous.Id, Name = previous.Name,
                        Level = Int(upgrade, "level", previous.Level + 1), Attack = Int(upgrade, "attack", previous.Attack),
                        Health = Int(upgrade, "health", previous.Health), Cost = Int(upgrade, "cost", previous.Cost),
                        Rarity = Int(upgrade, "rarity", previous.Rarity), Faction = Int(upgrade, "type", previous.Faction),
                        Skills = skills.Count > 0 ? skills : previous.Skills
                    };
                    Cards[card.Id] = card;
                }
            }

            foreach (XElement element in Load(folder, "missions.xml").Elements()) {
                if (element.Name != "mission" && element.Name != "lockedMission" && element.Name != "portal")
                    continue;
                XElement rewards = element.Element("rewards");
                MissionDef mission = new MissionDef {
                    Kind = element.Name.LocalName, Name = (string)element.Element("name"), Id = Int(element, "id"),
                    LocationId = Int(element, "location_id"), ReqId = Int(element, "req"), Energy = Int(element, "energy"),
                    Xp = Int(element, "xp"), Money = Int(element, "money"), CommanderId = Int(element, "commander"),
                    Gold = Int(rewards, "gold"), CardReward = Int(rewards, "card"), ItemReward = Int(rewards, "item")
                };
                foreach (XElement deck in element.Elements("deck"))
                    mission.Deck.Add(Int(deck, "card"));
                Missions[mission.Id] = mission;
            }

            XElement items = Load(folder, "items.xml");
            foreach (XElement item in items.Elements("item"))
                Items[Int(item, "id")] = (string)item.Element("name");
            foreach (XElement element in items.Elements("blueprint")) {
                BlueprintDef blueprint = new BlueprintDef { Id = Int(element, "id"), CardId = Int(element, "card_id"), Req = Int(element, "card_req") };
                foreach (XElement resource in element.Elements("resource"))
                    blueprint.Items[(int)resource.Attribute("item_id")] = (int)resource.Attribute("number");
                Blueprints[blueprint.Id] = blueprint;
            }

            foreach (XElement element in Load(folder, "fusion.xml").Elements("fusion_recipe")) {
                RecipeDef recipe = new RecipeDef { CardId = Int(element, "card_id") };
                foreach (XElement resource in element.Elements("resource"))
                    recipe.Cards[(int)resource.Attribute("card_id")] = (int)resource.Attribute("number");
                Recipes[recipe.CardId] = recipe;
            }

            foreach (XElement element in Load(folder, "levels.xml").Elements("card_level")) {
                XElement token = element.Element("token_cost");
                CardLevels.Add(new CardLevelDef {
                    Level = Int(element, "level"), Rarity = Int(element, "rarity"), Salvage = Int(element, "salvage"),
                    SpCost = Int(element, "sp_cost"), ItemId = (int?)token?.Attribute("item_id") ?? 0,
                    ItemAmount = (int?)token?.Attribute("amount") ?? 0
                });
            }
        }

        static XElement Load(string folder, string file)
        {
            return XDocument.Load(Path.Combine(folder, file)).Root;
        }

        static List<SkillDef> Skills(XElement element)
        {
            return element.Elements("skill").Select(skill => new SkillDef {
                Id = (string)skill.Attribute("id"), X = (int?)skill.Attribute("x") ?? 0, All = (int?)skill.Attribute("all") ?? 0
            }).ToList();
        }

        static int Int(XElement element, string name, int fallback = 0)
        {
            return (int?)element?.Element(name) ?? fallback;
        }
    }
}
