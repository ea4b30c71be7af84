/*
 * Drives the Location scene and checks the NPC simulation from outside: how many fleets are on the
 * level and which become visible, how big they are, how their behavior trees steer and shoot, the
 * split when a bot is close, kill rewards and the kill message, random score events, leaderboard
 * order, and sound playback under the mute flag. Each test starts a round, lets simulated time
 * pass with Player.Wait, then reads the active objects and compares them with Config.main limits.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using Core;
using Core.Audio;
using Game;
using Game.Fleets;
using Game.Fleets.NPC;
using Game.Simulation;
using Game.Simulation.Events;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SimulationTests : SceneTest
    {
        /// <summary>
        /// Loads the Location scene and lets the given seconds pass, so the simulator has spawned
        /// fleets before a test asserts; sound checks pass only 0.1 s.
        /// </summary>
        private static void StartRound(float seconds)
        {
            Begin("Location");
            Player.Wait(seconds);
        }

        [Fact]
        public void SimulatorShowsSizedBotsNearTheUserWithTreesAndVictims()
        {
            StartRound(4f);
            var simulator = Active<Simulator>().Single();
            // The simulator may hold up to five fewer fleets than configured: a configured 20
            // allows 15 through 20.
            Assert.InRange(simulator.totalFleetsOnLevel, Config.main.totalNPCEnemiesOnLevel - 5, Config.main.totalNPCEnemiesOnLevel);
            var names = Enumerable.Range(0, simulator.totalFleetsOnLevel).Select(i => simulator.GetFleetOnLevel(i).name).ToList();
            // Every fleet name on the level is unique, since removing duplicates must not shrink
            // the count.
            Assert.Equal(names.Count, names.Distinct().Count());
            var bots = Active<NPCFleet>();
            Assert.InRange(bots.Count, 1, Config.main.maxVisibleNPCFleets);
            // Each visible bot owns at least one Ship whose parentFleet points back to it.
            Assert.All(bots, b => Assert.Contains(Active<Ship>(), s => s.parentFleet == b));
            // A tree counts as attached only when it is enabled and its Fleet variable is set; the
            // null-conditional skips trees without that variable. There must be exactly one such
            // tree per visible bot.
            var trees = Active<BehaviorTree>().Where(t => t.enabled && t.GetVariable("Fleet")?.GetValue() != null).ToList();
            Assert.Equal(bots.Count, trees.Count);
            Assert.Contains(trees, t => t.GetVariable("Victim").GetValue() != null);

            // With the view past the border there is no place to show a fleet: it stays hidden
            // and its pool and tree are free for the next spawn.
            var bot = bots.First();
            // Deactivating the bot first lets the broadcast act as a fresh spawn request for it.
            bot.gameObject.SetActive(false);
            Camera.main.transform.position += new Vector3(1000, 0);
            Messenger<NPCFleet>.Broadcast(GameEvent.NPC_FLEET_SPAWN, bot);
            Assert.False(bot.gameObject.activeSelf);
            // The camera returns by the same 1000 units, so the only change is the view, and this
            // time the same broadcast shows the bot.
            Camera.main.transform.position -= new Vector3(1000, 0);
            Messenger<NPCFleet>.Broadcast(GameEvent.NPC_FLEET_SPAWN, bot);
            Assert.True(bot.gameObject.activeSelf);
        }

        [Fact]
        public void BotsBeyondTheFirstAreSmallNearALargeUserFleet()
        {
            StartRound(3f);
            // With the user at 30 ships and every bot hidden, the simulator must spawn new bots
            // within half a second.
            Environment.main.userFleet.SetSize(30);
            foreach (var bot in Active<NPCFleet>()) bot.gameObject.SetActive(false);
            Player.Wait(0.5f);
            var bots = Active<NPCFleet>();
            Assert.True(bots.Count >= Config.main.minVisibleNPCFleets);
            // At most one new bot may have more than 4 ships; the failure message lists every
            // size.
            Assert.True(bots.Count(b => b.size > 4) <= 1, string.Join(", ", bots.Select(b => b.size)));
        }

        [Fact]
        public void BotsSteerThemselvesWithTheirTrees()
        {
            StartRound(4f);
            var bots = Active<NPCFleet>();
            // Records each bot's starting direction, so the later check can tell whether it
            // turned.
            var start = bots.ToDictionary(b => b, b => b.movingDirection);
            bool shot = false, foundFood = false;
            // Sixty steps of 0.1 s give six seconds; the flags are ORed, so a bullet or a Food
            // target seen in any single step counts.
            for (int i = 0; i < 60; i++)
            {
                Player.Wait(0.1f);
                shot |= Active<Bullet>().Count > 0;
                foundFood |= Active<BehaviorTree>().Any(t => t.enabled && t.GetVariable("Food")?.GetValue() != null);
            }
            // A bot passes if it turned or went inactive during the run.
            Assert.Contains(bots, b => b.movingDirection != start[b] || !b.gameObject.activeSelf);
            Assert.True(shot && foundFood);
            Assert.Empty(Engine.errors);
        }

        [Fact]
        public void AnAdvancedBotSplitsWhenTooCloseToItsVictim()
        {
            StartRound(3f);
            var user = Environment.main.userFleet;
            var bot = Active<NPCFleet>().First();
            // The bot gets a new copy of the advanced tree, and whatever SetBehavior returns is
            // handed back through ReturnBehavior.
            var tree = Object.Instantiate(NPCFleetBehaviorSource.main.advancedTreePrefab);
            NPCFleetBehaviorSource.main.ReturnBehavior(bot.SetBehavior(tree));
            bot.SetSize(6);
            bot.SetVictim(user);
            // The gap between centers is the two radii plus 0.5, leaving the bot half a unit short
            // of touching the user.
            bot.position = user.position + Vector3.right * (user.radius + bot.radius + 0.5f);
            int corpses = Active<ShipCorpse>().Count;
            Player.Wait(0.1f);
            // A bot of 6 ships drops to 3 within 0.1 s, leaving 3 new corpses.
            Assert.Equal(3, bot.size);
            Assert.Equal(corpses + 3, Active<ShipCorpse>().Count);
            // At least one new corpse has the bot's RGB color; alpha is ignored.
            Assert.Contains(Active<ShipCorpse>(), c => (c.color.r, c.color.g, c.color.b) == (bot.color.r, bot.color.g, bot.color.b));
        }

        [Fact]
        public void KillingABotsLastShipDestroysItPaysItsAwardAndShowsItsName()
        {
            StartRound(3f);
            var user = Environment.main.userFleet;
            var bot = Active<NPCFleet>().First();
            int award = bot.award;
            // The tree whose Fleet variable is this exact bot is disabled, so it cannot move the
            // bot away from the shot.
            Active<BehaviorTree>().Single(t => ReferenceEquals(t.GetVariable("Fleet")?.GetValue(), bot)).enabled = false;
            bot.SetSize(1);
            Player.Wait(0.1f);
            var gun = user.GetComponentInChildren<Ship>().transform;
            // Places the bot 3 units along the gun's right axis, with a matching direction so that
            // distance holds while the fire button is down.
            bot.position = gun.position + gun.right * 3f;
            bot.SetMovingDirection(user.movingDirection);
            // The bot's single ship is moved onto the fleet's new position as well.
            Active<Ship>().Single(s => s.parentFleet == bot).position = bot.position;
            Run("press FireButton", "wait 0.3", "release FireButton");
            Assert.False(bot.gameObject.activeSelf);
            // The gain is one ship's kill score plus the award read before the kill.
            Assert.Equal(Config.main.scoresForKilledShip + award, user.scores.value);
            Assert.Contains("You destroyed:</color> <color=#979097>" + bot.name, Player.Screen());
            var effect = Active<ShipDestroyEffect>().Single();
            // The destroy effect takes the bot's color, searching inactive children too, and is
            // gone within one second.
            Assert.Equal(bot.color, effect.GetComponentInChildren<SpriteRenderer>(true).color);
            Player.Wait(1f);
            Assert.Empty(Active<ShipDestroyEffect>());
        }

        [Fact]
        public void RandomEventsAddPointsAndKillAnInvisibleLeaderPayingItsAward()
        {
            StartRound(2f);
            var simulator = Active<Simulator>().Single();
            // Sums scores over every fleet on the level; being a local function, it is recomputed
            // on each call.
            int Total() => Enumerable.Range(0, simulator.totalFleetsOnLevel).Sum(i => simulator.GetFleetOnLevel(i).scores.value);
            int before = Total();
            simulator.GetComponent<AddPointsToFleetsEvent>().Perform(simulator);
            Assert.InRange(Total() - before, 500, 999);

            var leader = simulator.GetLeaderFleet();
            // The leader after two seconds is not one of the visible fleets.
            Assert.False(leader.gameObject.activeSelf);
            // The leader's own score is left out because the event must zero it.
            before = Total() - leader.scores.value;
            simulator.GetComponent<KillLeaderFleetEvent>().Perform(simulator);
            Assert.Equal(0, leader.scores.value);
            // The total rises by the destroyed-fleet bonus plus a full fleet of ship kills: with
            // maxShipsInFleet at 5 that is scoresForDestroyedFleet + 5 × scoresForKilledShip.
            Assert.Equal(before + Config.main.scoresForDestroyedFleet + Config.main.scoresForKilledShip * Config.main.maxShipsInFleet, Total());

            // The leader, on first place, is left the only invisible fleet: no fleet has the base
            // award to be killed at random, and nobody is there to kill the leader.
            leader = simulator.GetLeaderFleet();
            leader.award = Config.main.scoresFor1stPlaceShip;
            foreach (var other in Enumerable.Range(0, simulator.totalFleetsOnLevel).Select(simulator.GetFleetOnLevel).Where(f => f != leader && !f.gameObject.activeSelf).ToList())
                other.Kill();
            before = Total();
            simulator.GetComponent<KillRandomFleetEvent>().Perform(simulator);
            simulator.GetComponent<KillLeaderFleetEvent>().Perform(simulator);
            // Neither event finds a fleet to act on, so the total stays unchanged.
            Assert.Equal(before, Total());
        }

        [Fact]
        public void LeaderboardSortsByScoresAndLabelsTheTopFive()
        {
            StartRound(2f);
            LeaderData[] leaders = null;
            // Only the top array is kept; the user's own entry is ignored.
            System.Action<LeaderData[], LeaderData> listener = (top, user) => leaders = top;
            Messenger<LeaderData[], LeaderData>.AddListener(GameEvent.LEADERS_LIST_UPDATED, listener);
            Player.Wait(0.1f);
            // The listener is removed at once so it does not outlive the test.
            Messenger<LeaderData[], LeaderData>.RemoveListener(GameEvent.LEADERS_LIST_UPDATED, listener);
            Assert.Equal(5, leaders.Length);
            var scores = leaders.Select(l => int.Parse(l.scores)).ToList();
            // Scores arrive as strings and must already be in non-increasing order.
            Assert.Equal(scores.OrderByDescending(s => s), scores);
            var simulator = Active<Simulator>().Single();
            // The top entry is matched back to its fleet by name.
            var first = Enumerable.Range(0, simulator.totalFleetsOnLevel).Select(simulator.GetFleetOnLevel).First(f => f.name == leaders[0].name);
            Assert.Equal(Config.main.scoresFor1stPlaceShip, first.award);
            // The fleet's PlaceText label, inactive or not, reads 1.
            Assert.Equal("1", first.GetComponentsInChildren<TextMesh>(true).Single(t => t.name == "PlaceText").text);
        }

        [Fact]
        public void SoundsPlayOnlyAsTheMuteFlagHasIt()
        {
            StartRound(0.1f);
            bool finished = false;
            // AudioSource.played records each clip as it starts, and the callback sets a flag once
            // playback ends.
            SimpleSoundPlayer.main.PlaySound(SoundPlayer.KILL, () => finished = true);
            Assert.Equal(SoundPlayer.KILL, AudioSource.played.Last());
            Player.Wait(0.5f);
            Assert.True(finished);
            SimpleSoundPlayer.main.mute = true;
            SimpleSoundPlayer.main.PlaySound(SoundPlayer.SHOOT);
            // After mute is set, SHOOT never reaches the played list.
            Assert.DoesNotContain(SoundPlayer.SHOOT, AudioSource.played);
        }
    }
}
