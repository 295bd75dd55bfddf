using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Tyrant.Tests
{
    // Guilds, rankings and achievements, through the managers as the guild screen, the
    // leaderboards and the achievement popup call them.
    public class SocialJobTests
    {
        // A bad name is refused; then the player founds a guild, recruits two of the server's
        // players (which puts it on top), chats, sets the message and settings, kicks one, hands
        // the lead to the other, is refused a leader's call as a member, and leaves.
        [Fact]
        public void LeaderRunsAGuildAndHandsItOver()
        {
            using (TestGame game = TestGame.Boot()) {
                GuildManager guild = Managers.Guild;
                string me = Managers.Player.PlayerName, failed = null;
                Assert.False(guild.IsInGuild);

                Callback<string> onFailed = message => failed = message;
                Messenger<string>.AddListener("GUILD_NAME_FAILED", onFailed);
                guild.createGuild("Iron clad");
                Assert.True(game.RunUntil(() => failed != null));
                Messenger<string>.RemoveListener("GUILD_NAME_FAILED", onFailed);
                Assert.False(guild.IsInGuild);

                guild.createGuild("Ironclad");
                Assert.True(game.RunUntil(() => guild.IsInGuild));
                Assert.True(guild.hasPermission(guild.PERMISSION_INVITE));

                guild.loadRecruits("ra");
                Assert.True(game.RunUntil(() => guild.recruitsList.Count > 0));
                Assert.Equal(new[] { "Razor", "Dune Rat" }, guild.recruitsList.Select(r => r.name));
                string razor = guild.recruitsList[0].user_id, duneRat = guild.recruitsList[1].user_id;
                guild.invitePlayer(razor);
                Assert.True(game.RunUntil(() => guild.myGuildData.numMembers == 2));
                guild.invitePlayer(duneRat);
                Assert.True(game.RunUntil(() => guild.myGuildData.numMembers == 3));
                guild.loadTopGuilds();
                Assert.True(game.RunUntil(() => guild.topGuilds != null));
                Assert.Equal(new[] { "1 Ironclad", "2 Skyguard" }, guild.topGuilds.Select(g => g.rank + " " + g.name));

                guild.sendFactionChat("Hold the line");
                Assert.True(game.RunUntil(() => guild.getGuildChat().Contains("Hold the line")));

                guild.setGuildMessage("Raid at dawn");
                Assert.True(game.RunUntil(() => guild.myGuildData.message == "Raid at dawn"));
                guild.saveSettings(1, 500);
                Assert.True(game.RunUntil(() => guild.myGuildData.recruitmentStatus == 1));
                Assert.Equal(500, guild.myGuildData.minRating);

                guild.kickPlayer(duneRat);
                Assert.True(game.RunUntil(() => guild.myGuildData.numMembers == 2));
                guild.promotePlayer(razor);
                Assert.True(game.RunUntil(() => guild.myGuildData.leader_id == razor));
                Assert.False(guild.hasPermission(guild.PERMISSION_INVITE));
                Assert.Equal(me + " has joined the guild.\nRazor has joined the guild.\nDune Rat has joined the guild.\n"
                    + me + ": Hold the line\n" + me + " has kicked Dune Rat out of the guild.\nRazor is now the Guild Leader.\n",
                    guild.getGuildChat());

                // Every guild reply replaces the recruits list, so its change marks the refusal's reply.
                List<ServiceGuildMemberData> before = guild.recruitsList;
                guild.kickPlayer(razor);
                Assert.True(game.RunUntil(() => guild.recruitsList != before));
                Faction ironclad = game.Server.Factions[int.Parse(guild.myGuildData.guild_id)];
                Assert.Equal(2, ironclad.Members.Count);

                guild.leaveGuild();
                Assert.True(game.RunUntil(() => !guild.IsInGuild));
                Assert.Equal(new[] { "Razor" }, ironclad.Members.Select(m => m.Name));
            }
        }

        // The player joins an open guild from the recruiting list and leaves; its leader then
        // closes it to all but invitees and invites the player, who accepts.
        [Fact]
        public void PlayerJoinsAnOpenGuildAndAcceptsAnInvitation()
        {
            using (TestGame game = TestGame.Boot()) {
                GuildManager guild = Managers.Guild;
                guild.loadRecruitingGuilds();
                Assert.True(game.RunUntil(() => guild.topGuilds != null));
                ServiceGuildData skyguard = guild.topGuilds.Single();
                guild.joinGuild(skyguard.guild_id);
                Assert.True(game.RunUntil(() => guild.IsInGuild));
                Assert.Contains(guild.myGuildData.members, m => m.user_id == Managers.Authentication.UserID);
                guild.leaveGuild();
                Assert.True(game.RunUntil(() => !guild.IsInGuild));

                StandInServer.Player leader = game.Server.FindPlayer(skyguard.leader_id);
                Call(game, leader, "setFactionSettings", "recruitment_status=1&min_rating=0");
                Call(game, leader, "sendFactionInvite", "target_user_id=" + Managers.Authentication.UserID);
                guild.loadRecruitingGuilds();
                Assert.True(game.RunUntil(() => guild.guildInvites.Count > 0));
                Assert.Empty(guild.topGuilds);
                guild.acceptGuildInvite(guild.guildInvites[0].guild_id);
                Assert.True(game.RunUntil(() => guild.IsInGuild));
                Assert.Equal("Skyguard", guild.myGuildData.name);
            }
        }

        // The leader kicks the player from another game; the player, still on the guild screen,
        // confirms leaving: the server says the player is in no guild, and the screen shows so.
        [Fact]
        public void KickedPlayerLeavesOnTheGuildScreen()
        {
            using (TestGame game = TestGame.Boot()) {
                GuildController screen = ScreenParts.Place<GuildController>(null, c => {
                    c.tabs = new List<TabButton>();
                    c.inGuildFrame = ScreenParts.Child(c.gameObject, "InGuild");
                    c.noGuildFrame = ScreenParts.Child(c.gameObject, "NoGuild");
                });
                EngineLoop.Step();
                Managers.Guild.loadRecruitingGuilds();
                Assert.True(game.RunUntil(() => Managers.Guild.topGuilds != null));
                Managers.Guild.joinGuild(Managers.Guild.topGuilds.Single().guild_id);
                Assert.True(game.RunUntil(() => screen.inGuildFrame.activeSelf));
                // The screen then asks for the guild it now shows.
                ServiceGuildData joined = Managers.Guild.myGuildData;
                Assert.True(game.RunUntil(() => Managers.Guild.myGuildData != joined));

                ServiceGuildData skyguard = Managers.Guild.myGuildData;
                Call(game, game.Server.FindPlayer(skyguard.leader_id), "kickFactionMember", "target_user_id=" + Managers.Authentication.UserID);
                screen.confirmLeaveGuild();
                Assert.True(game.RunUntil(() => Managers.Guild.myGuildData != skyguard));
                Assert.True(screen.noGuildFrame.activeSelf);
                Assert.False(screen.inGuildFrame.activeSelf);
            }
        }

        // The rankings popup's board of the last day: a player not seen in it is left out, the
        // player's row shows its rank by trophies, then by wins once that column's header is tapped.
        [Fact]
        public void LeaderboardShowsThePlayersRank()
        {
            using (TestGame game = TestGame.Boot()) {
                game.ServerPlayer.TrophyRating = 1200;
                game.ServerPlayer.HuntingWins = 3;
                game.Server.Players.Values.Single(p => p.Name == "Auriel").InstallDate -= 2 * 86400;
                string me = Managers.Player.PlayerName;

                GameObject popup = new GameObject("RankingPopup");
                popup.SetActive(false);
                Leaderboard board = ScreenParts.Part<Leaderboard>(popup, "Rankings");
                board.BoardID = "hunting";
                board.Period = "daily";
                board.WaitingGears = ScreenParts.Part<SpinningGears>(popup, "Gears");
                popup.SetActive(true);

                Assert.True(game.RunUntil(() => Row(board, me) != null));
                Assert.Equal(new[] { "2", me, "1200", "3" }, Row(board, me));
                Assert.Null(Row(board, "Auriel"));
                board.GetComponentsInChildren<TableHeaderCell>().Single(h => h.cell.RankType == "hunting_wins").onItemTapped();
                Assert.True(game.RunUntil(() => Row(board, me)[0] == "1"));
            }
        }

        // The cells of the shown row holding the name, or null.
        static string[] Row(Table board, string name)
        {
            return board.GetComponentsInChildren<tk2dTextMesh>().GroupBy(c => c.transform.localPosition.y)
                .Select(row => row.OrderBy(c => c.transform.localPosition.x).Select(c => c.text).ToArray())
                .FirstOrDefault(row => row.Contains(name));
        }

        // A call from another player's game.
        static void Call(TestGame game, StandInServer.Player player, string name, string args)
        {
            using (HttpClient http = new HttpClient()) {
                string form = "user_id=" + player.Id + "&password=" + player.Password + "&" + args;
                HttpResponseMessage reply = http.PostAsync(game.Server.Url + "api/" + name,
                    new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
                Assert.Contains("\"result\":true", reply.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
