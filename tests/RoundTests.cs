/*
 * Plays the Location scene through the test player to check a round. It covers how the user fleet
 * spawns from profile choices, steering and formations for every size, control layouts and auto
 * fire, shooting and eating, splitting into corpses, the danger zone and game over, food amounts
 * and the scenery. StartRound loads the scene, waits, and returns Environment.main.userFleet. That
 * field is null again after game over.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Security;
using Game;
using Game.Fleets;
using Game.Fleets.Formations;
using Game.Fleets.User;
using Game.Foods;
using Game.Profiles;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RoundTests : SceneTest
    {
        /// <summary>
        /// One second is enough for the fleet to exist. Tests that need the spawn blink over wait 3
        /// seconds or more.
        /// </summary>
        private static UserFleet StartRound(float seconds = 1f)
        {
            Begin("Location");
            Player.Wait(seconds);
            Assert.NotNull(Environment.main.userFleet);
            return Environment.main.userFleet;
        }

        [Fact]
        public void UserFleetSpawnsWithSelectedShipColourNameAndBonusBlinksAndIsFollowed()
        {
            // Size 5 is three starting ships plus the bonus of 2. A later test sees 3 without a
            // bonus and another sees 4 with a bonus of 1. The bonus is used up at spawn.
            Profile.main.nickname = "ace";
            Profile.main.selectedShipIndex = 2;
            Profile.main.selectedColorIndex = 3;
            Profile.main.shipsBonus = 2;
            var fleet = StartRound();
            Assert.Equal("ace", fleet.name);
            Assert.Equal(5, fleet.size);
            Assert.Equal(Config.main.shipsColors[3], (Color)(fleet.color));
            Assert.All(fleet.GetComponentsInChildren<Ship>(), s => Assert.StartsWith("Ship2", s.name));
            // birthState blinks the ships after spawn. Three seconds later it is off, and the
            // sprite alpha is back at 1.
            Assert.True(fleet.birthState.enabled);
            Player.Wait(3f);
            Assert.False(fleet.birthState.enabled);
            Assert.Equal(1f, fleet.GetComponentInChildren<Ship>().GetComponentInChildren<SpriteRenderer>().color.a);
            // The camera follows the fleet on x, checked to one decimal place.
            Assert.Equal(fleet.position.x, Camera.main.transform.position.x, 1);
            Assert.Equal(0, Profile.main.shipsBonus);
        }

        [Fact]
        public void StickTurnsTheFleetTheShortWayAndEverySizeHasAFormation()
        {
            var fleet = StartRound(3f);
            // A touch at (300, 200) on the fixed stick steers right.
            Run("touch 300 200", "frames 1");
            Assert.Equal(Vector2.right, fleet.movingDirection);
            var ship = fleet.GetComponentInChildren<Ship>();
            Run("frames 2");
            // Two frames later the ship is still turning, strictly between 1 and 89 degrees,
            // rather than snapped to its target.
            Assert.InRange(ship.orientation, 1f, 89f);
            Run("untouch", "wait 0.5");
            // After release the heading settles near 0 degrees. The check accepts both sides of
            // the wrap, just above 0 or just below 360.
            Assert.True(ship.orientation < 0.5f || ship.orientation > 359.5f);

            // Every size from 0 through 100 is set and holds after a frame, so each size in that
            // range must have a formation.
            for (int n = 0; n <= 100; n++)
            {
                fleet.SetSize(n);
                Engine.Frame();
                Assert.Equal(n, fleet.size);
            }
            Player.Wait(2f);
            // After settling, all 100 ships hold distinct positions within the fleet radius plus
            // one unit of its centre.
            var positions = fleet.GetComponentsInChildren<Ship>().Select(s => s.position).ToList();
            Assert.Equal(100, positions.Distinct().Count());
            Assert.All(positions, p => Assert.True((p - fleet.position).magnitude <= fleet.radius + 1f));
        }

        [Fact]
        public void SavedControlsPlaceADynamicRightStickAndAutoFireShootsFromTheStart()
        {
            // Dynamic controls with the right-hand stick, and auto fire, which must already have
            // put a bullet within 12 units of the fleet.
            Profile.main.fixedControls = false;
            Profile.main.useLeftStick = false;
            Profile.main.autoFire = true;
            var fleet = StartRound(3f);
            Assert.Contains(Active<Bullet>(), b => (b.position - fleet.position).magnitude < 12f);
            var stick = Find("Stick");
            Assert.Equal(0f, stick.GetComponent<CanvasGroup>().alpha);

            Run("touch 300 200", "frames 2");
            Assert.Equal(Vector2.up, fleet.movingDirection);
            // The stick appears where a right-side touch lands, at (1000, 300). Dragging 100
            // pixels right steers right, and the stick hides two frames after release.
            Run("untouch", "frames 1", "touch 1000 300", "frames 1", "touch 1100 300", "frames 1");
            Assert.Equal(1f, stick.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(new Vector3(1000, 300), stick.transform.position);
            Assert.Equal(Vector2.right, fleet.movingDirection);
            Run("untouch", "frames 2");
            Assert.Equal(0f, stick.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void FireShootsFromEveryShipBulletsExpireAndEatenFoodGrowsTheFleet()
        {
            var fleet = StartRound(2f);
            // Picks real food, skipping ShipCorpse, which is also a Food. It places the food 4
            // units ahead of the first ship along its right axis so the burst must hit it.
            var food = Active<Food>().First(f => !(f is ShipCorpse));
            var gun = fleet.GetComponentInChildren<Ship>().transform;
            food.transform.position = gun.position + gun.right * 4f;
            Run("press FireButton", "wait 0.1");
            Assert.True(Active<Bullet>().Count >= 2);
            Run("release FireButton", "wait 0.3");
            // Eating one food grows the fleet from three ships to four.
            Assert.Equal(4, fleet.size);
            var effect = Active<FoodDestroyEffect>().Single();
            // The pool hands out first the effect that went back last, here on the next frame.
            while (effect.gameObject.activeSelf) Engine.Frame();
            // The eaten food is reused as the event argument. Only which effect instance the pool
            // returns matters here.
            Messenger<Food>.Broadcast(GameEvent.FOOD_DESTROYED, food);
            Assert.True(effect.gameObject.activeSelf, "handed out again the frame after it went back");
            // After 3.5 more seconds every bullet and effect has expired.
            Run("wait 3.5");
            Assert.Empty(Active<Bullet>());
            Assert.Empty(Active<FoodDestroyEffect>());
        }

        [Fact]
        public void SplitLeavesHalfTheShipsAsCorpsesAndDashes()
        {
            // A bonus of 1 gives four ships, and 3.5 seconds lets the spawn blink end before the
            // split. The message lists engine errors if the size is wrong.
            Profile.main.shipsBonus = 1;
            var fleet = StartRound(3.5f);
            Assert.True(4 == fleet.size, "size " + fleet.size + " errors " + string.Join(";", Engine.errors));
            // Splitting 4 ships leaves 2 and turns the other 2 into corpses. The radius becomes
            // the scheme for two, and the extra speed falls back to fleetSpeed within 2.5 seconds.
            Run("click SplitButton", "frames 2");
            Assert.Equal(2, fleet.size);
            Assert.Equal(FormationsManager.main.GetSchemeFor(2).radius, fleet.radius);
            Assert.Equal(2, Active<ShipCorpse>().Count);
            Assert.Equal(Config.main.fleetExtraSpeed, fleet.velocity.magnitude, 1);
            Run("wait 2.5");
            Assert.Equal(Config.main.fleetSpeed, fleet.velocity.magnitude, 1);
            // Corpses fade, so their alpha drops below 1.
            Assert.All(Active<ShipCorpse>(), c => Assert.True(c.GetComponentInChildren<SpriteRenderer>().color.a < 1f));
            var corpse = Active<ShipCorpse>().First();
            var gun = fleet.GetComponentInChildren<Ship>().transform;
            // A corpse 3 units ahead of the gun is shot and eaten, growing the fleet to 3. Its
            // destroy effect takes the corpse's colour.
            corpse.transform.position = gun.position + gun.right * 3f;
            Run("press FireButton", "wait 0.2", "release FireButton");
            Assert.Equal(3, fleet.size);
            var effect = Active<CorpseDestroyEffect>().Single();
            Assert.Equal(corpse.color, effect.GetComponentInChildren<SpriteRenderer>(true).color);
            var left = Active<ShipCorpse>().Single();
            // The remaining corpse is moved out of view for two frames and then back onto the
            // camera. It is still active 3.2 seconds later, and after 8 more seconds it has
            // expired anyway.
            left.transform.position = new Vector3(0, 1000);
            Run("frames 2");
            left.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y);
            Run("wait 3.2");
            Assert.True(left.gameObject.activeSelf, "a corpse back in view stays");
            Run("wait 8");
            Assert.Empty(Active<ShipCorpse>());
            Assert.Empty(Active<CorpseDestroyEffect>());
        }

        [Fact]
        public void DangerZoneCountsDownKillsShipsAndGameOverSavesScoresAndRespawns()
        {
            var fleet = StartRound(1f);
            // Seven kills make the score 7. The fleet is put 10 units past half the moving area's
            // size, which starts the danger countdown shown as d.dd.
            for (int i = 0; i < 7; i++) fleet.IncreaseKilledShipsNumber();
            fleet.position = new Vector3(Config.main.levelMovingAreaSize / 2 + 10, 0);
            Run("frames 3");
            Assert.NotNull(Find("DangerZone"));
            Assert.Matches(@"^\d\.\d\d$", Find("DangerCooldown").GetComponent<Text>().text);
            // Within 1.5 seconds ships are dying, with fewer than 3 left. By 2.5 seconds the fleet
            // is gone, userFleet is null and the game-over sound has played.
            Run("wait 1.5");
            Assert.True(fleet.size < 3);
            Run("wait 1");
            Assert.False(fleet.gameObject.activeSelf);
            Assert.Null(Environment.main.userFleet);
            Assert.Contains(SoundPlayer.GAME_OVER, AudioSource.played);
            // The game-over panel shows 7 about two seconds later, and both last and best scores
            // become 7.
            Run("wait 2.1");
            Assert.Contains("text GameOverScores: 7", Player.Screen());
            Assert.Equal(7, Profile.main.lastScores.value);
            Assert.Equal(7, Profile.main.bestScores.value);

            // Respawn reuses the same fleet object with three ships and removes the danger zone.
            // Escape afterwards leaves Location as the only scene.
            Run("click RespawnButton", "frames 2");
            Assert.True(fleet.gameObject.activeSelf);
            Assert.Equal(3, fleet.size);
            Assert.Null(Find("DangerZone"));
            Run("key Escape");
            Run("frames 2");
            Assert.Equal(new[] { "Location" }, UnityEngine.SceneManagement.SceneManager.loadedSceneNames);
        }

        [Fact]
        public void FoodIsKeptBetweenItsMinimumAndMaximum()
        {
            // After 10 seconds the food count, corpses excluded, is at least minFoodAmount and
            // below maxFoodAmount.
            StartRound(10f);
            int food = Active<Food>().Count(f => !(f is ShipCorpse));
            Assert.InRange(food, Config.main.minFoodAmount, Config.main.maxFoodAmount - 1);
        }

        [Fact]
        public void SceneryFitsTheMovingAreaWithShadowsAndDisplays()
        {
            StartRound(0.5f);
            var background = GameObject.Find("Background").GetComponent<SpriteRenderer>();
            // The background spans 1.5 times the moving area, and its material limits sit at half
            // the area's size on each side.
            Assert.Equal(Config.main.levelMovingAreaSize * 1.5f, background.size.x);
            Assert.Equal(-Config.main.levelMovingAreaSize / 2, background.material.GetFloat("_LeftLimit"));
            Assert.Equal(-Config.main.levelMovingAreaSize / 2, background.material.GetFloat("_BottomLimit"));
            Assert.Equal(Config.main.levelMovingAreaSize / 2, background.material.GetFloat("_TopLimit"));
            Assert.Equal(new Vector3(150, 150), GameObject.Find("TopRightCorner").transform.localPosition);
            Assert.True(GameObject.Find("LeftEdge").GetComponent<SpriteRenderer>().bounds.Contains(new Vector3(-150, 140)));
            Assert.Contains(Active<SpriteRenderer>(), r => r.name == "Shadow");
            // The light comes from the lower left, so shadows fall to the upper right.
            var topEdge = GameObject.Find("TopEdge").transform;
            var shadow = topEdge.GetComponentsInChildren<SpriteRenderer>().Single(r => r.name == "Shadow").transform;
            // The shadow is offset half a unit on both axes from the edge it belongs to.
            Assert.Equal((0.5f, 0.5f), (shadow.position.x - topEdge.position.x, shadow.position.y - topEdge.position.y));
            // Orthographic size 9, checked to three decimals.
            Assert.Equal(9f, Camera.main.orthographicSize, 3);
            // GUI.drawn records every label: an fps counter and a round timer that reads 00:00 or
            // 00:01 after half a second, depending on frame timing.
            Assert.Contains(GUI.drawn, l => l.EndsWith("fps)"));
            Assert.Contains(GUI.drawn, l => l == "label: 00:00" || l == "label: 00:01");
        }
    }
}
