using System;
using System.Collections.Generic;
using System.Xml;
using Tyrant.Data;
using Xunit;

namespace Tyrant.Tests
{
    // Every data file is read through the XML helpers in Tyrant.Utils; the card mapper is one of
    // their users: numbers, missing nodes taking their default, flags, and bad values.
    public class XmlDataTests
    {
        [Theory]
        [InlineData("1", true)]
        [InlineData("0", false)]
        [InlineData("True", true)]
        [InlineData("yes", null)]
        public void CardMapperReadsNumbersDefaultsAndFlags(string unique, bool? expected)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<cards><unit><id>7</id><name>Scout</name><attack>3</attack><health>5</health>"
                + "<unique>" + unique + "</unique>"
                + "<upgrade><card_id>8</card_id><attack>4</attack></upgrade></unit></cards>");

            if (expected == null)
            {
                Assert.Throws<FormatException>(() => new CardMapper().Map(doc));
                return;
            }

            List<GameModel> models = new CardMapper().Map(doc);
            Card card = (Card)models[0], upgrade = (Card)models[1];
            Assert.Equal(new[] { 7, 3, 5, 0 }, new[] { card.ID, card.Attack, card.Health, card.Cost });
            Assert.Equal(expected, card.IsUnique);
            // The upgrade names only its id and attack: the rest falls back to the card before it.
            Assert.Equal(new[] { 8, 4, 5, 2 }, new[] { upgrade.ID, upgrade.Attack, upgrade.Health, upgrade.Level });
            Assert.Equal(expected, upgrade.IsUnique);
        }

        // A mission's deck entry may list several cards; a tutorial may have no completion flags.
        [Fact]
        public void MissionAndTutorialMappersReadEveryEntry()
        {
            XmlDocument missions = new XmlDocument();
            missions.LoadXml("<missions><mission><id>1</id><deck><card>10</card><card>11</card></deck><deck><card>2001</card></deck></mission></missions>");
            Mission mission = (Mission)new MissionMapper().Map(missions)[0];
            Assert.Equal(new[] { 10, 11, 2001 }, mission.Deck.ConvertAll(card => card.ID));

            XmlDocument tutorials = new XmlDocument();
            tutorials.LoadXml("<tutorials><tutorial><id>1</id><step><step_id>1</step_id></step></tutorial>"
                + "<tutorial><id>2</id><completion><flagreq id=\"confirm\"/></completion></tutorial></tutorials>");
            List<GameModel> loaded = new TutorialMapper().Map(tutorials);
            Assert.Equal(new[] { 0, 1 }, loaded.ConvertAll(t => ((Tutorial)t).Completion.Count));
        }
    }
}
