/*
 * Drives the Home scene's ship store scroll with pointer presses and drags, and builds standalone
 * objects for the count-up text, flying coin, big button and control setting, checking what each
 * shows over time. Objects whose fields must be set before they run are created inactive and
 * switched on only after the fields are assigned.
 */
using Core.UI;
using Core.UI.Effects;
using Host;
using UI;
using UI.Home;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The UI parts: the ship store's scroll through the Home scene, and the parts no scene uses, the tests being their only callers.</summary>
    public class UiPartsTests : SceneTest
    {
        [Fact]
        public void ShipsScrollFollowsADragAndADragPastTheMinimumSelectsTheNextShip()
        {
            Begin("Home");
            // Opens the store and waits one frame before the scroll is read.
            Run("click ShipsButton", "frames 1");
            var scroll = Find("ShipsScroll").GetComponent<FishEyeScrollViewEffect>();
            float x = scroll.transform.position.x;
            Run("press ShipsScroll 640 400", "drag ShipsScroll 600 400");
            // A drag from x 640 to 600 moves the scroll exactly 40 units, matching the pointer one
            // to one.
            Assert.Equal(x - 40, scroll.transform.position.x);
            Run("release ShipsScroll 600 400", "wait 0.5");
            // A 40-unit drag is too short to change the item, so after release the scroll settles
            // back on item 0 at its starting x, compared to one decimal place.
            Assert.Equal(0, scroll.GetSelectedItemIndex());
            Assert.Equal(x, scroll.transform.position.x, 1);

            // A 140-unit drag passes the minimum and selects item 1.
            Run("press ShipsScroll 640 400", "drag ShipsScroll 500 400", "release ShipsScroll 500 400", "wait 0.5");
            Assert.Equal(1, scroll.GetSelectedItemIndex());
            Assert.Equal(Vector3.one, Find("Ship1").transform.localScale);
            // Ship1 is at full scale and the scroll rests 300 units left, one item's spacing.
            Assert.Equal(x - 300, scroll.transform.position.x, 1);
        }

        [Fact]
        public void CountUpFlyingCoinBigButtonAndControlSettingDoTheirParts()
        {
            Begin("Home");
            var count = new GameObject("Count", typeof(Text), typeof(CountUpText)).GetComponent<CountUpText>();
            bool counted = false;
            // Counts from 100 to 700; halfway through it must read between 300 and 500, and by 1.1
            // s it has reached 700 and run its callback.
            count.StartCountUp(100, 700, () => counted = true);
            Player.Wait(0.5f);
            Assert.InRange(count.value, 300, 500);
            Player.Wait(0.6f);
            Assert.Equal(700, count.value);
            Assert.True(counted);

            var target = new GameObject("Target").transform;
            target.position = new Vector3(10, 0);
            var coin = new GameObject("Coin");
            coin.SetActive(false);
            var flying = coin.AddComponent<FlyingCoin>();
            flying.target = target;
            bool arrived = false;
            flying.OnFlightFinished = () => arrived = true;
            coin.SetActive(true);
            Player.Wait(0.5f);
            // After 0.5 s the coin is at x 5, halfway to the target at 10, compared to zero
            // decimals.
            Assert.Equal(5f, coin.transform.position.x, 0);
            Player.Wait(0.5f);
            // By one second the coin has arrived, run OnFlightFinished and deactivated itself.
            Assert.True(arrived && !coin.activeSelf);

            var initial = new Sprite("Big", 1, 1);
            var pressed = new Sprite("BigPressed", 1, 1);
            var big = new GameObject("Big");
            big.SetActive(false);
            var image = new GameObject("BigImage", typeof(Image)).GetComponent<Image>();
            image.sprite = initial;
            var button = big.AddComponent<BigButton>();
            button.buttonImage = image;
            button.pressedSprite = pressed;
            big.SetActive(true);
            // The pressed sprite shows while the button is held, and the initial sprite returns on
            // release.
            Run("press Big");
            Assert.Same(pressed, image.sprite);
            Run("release Big");
            Assert.Same(initial, image.sprite);

            var setting = new GameObject("Setting", typeof(ControlSetting)).GetComponent<ControlSetting>();
            setting.selectedSprite = pressed;
            setting.unselectedSprite = initial;
            // Select and Deselect switch the object's Image between the selected and unselected
            // sprites.
            setting.Select();
            Assert.Same(pressed, setting.GetComponent<Image>().sprite);
            setting.Deselect();
            Assert.Same(initial, setting.GetComponent<Image>().sprite);
        }
    }
}
