/*
 * Checks the start menu: a 480x416 window, the menu background sliding up, the choice between two
 * items moved by Up and Down with wrap-around, and Enter on the second item ending the program.
 * Items reads the menu's private item list. The selected item is white and the other dark gray,
 * and the selector sits 40 pixels left of and 4 above the selected item's image.
 */
using System.Collections.Generic;
using BattleCity.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BattleCity.Tests
{
    public class MenuTests
    {
        private static List<MenuItem> Items(GameDriver d)
        {
            return GameDriver.Get<List<MenuItem>>(d.Game.menu, "_menu");
        }

        [Fact]
        public void StartsInA480x416WindowWithTheMenuSlidingUp()
        {
            using (var d = new GameDriver())
            {
                Assert.Equal(480, d.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(416, d.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.True(d.Game.menu.Visible && d.Game.menu.Enabled);

                float y0 = GameDriver.Get<Vector2>(d.Game.menu, "_menuBackPos").Y;
                d.Step(10);
                float y1 = GameDriver.Get<Vector2>(d.Game.menu, "_menuBackPos").Y;
                Assert.True(y1 < y0 && y1 >= 0);

                // CurrentItem counts from 1, while the list is indexed from 0.
                Assert.Equal(1, d.Game.menu.CurrentItem);
                Assert.Equal(Color.White, Items(d)[0].Color);
                Assert.Equal(Color.DarkGray, Items(d)[1].Color);
                Vector2 selector = GameDriver.Get<Vector2>(d.Game.menu, "_selectorPos");
                Assert.Equal(Items(d)[0].ImageVector - new Vector2(40, 4), selector);
            }
        }

        [Fact]
        public void UpAndDownMoveTheSelectionAndWrapAround()
        {
            using (var d = new GameDriver())
            {
                d.Press(Keys.Down);
                Assert.Equal(2, d.Game.menu.CurrentItem);
                Assert.Equal(Color.White, Items(d)[1].Color);
                Assert.Equal(Color.DarkGray, Items(d)[0].Color);

                // A held key moves the selection once.
                d.Hold(Keys.Down);
                // Held for five frames, Down moves the selection once, from item 2 round to 1.
                d.Step(5);
                d.Hold();
                d.Step();
                Assert.Equal(1, d.Game.menu.CurrentItem);

                d.Press(Keys.Up);
                Assert.Equal(2, d.Game.menu.CurrentItem);
                Assert.Equal(Items(d)[1].ImageVector - new Vector2(40, 4),
                    GameDriver.Get<Vector2>(d.Game.menu, "_selectorPos"));
            }
        }

        [Fact]
        public void EnterOnExitEndsTheProgram()
        {
            using (var d = new GameDriver())
            {
                bool exiting = false;
                d.Game.Exiting += (s, e) => exiting = true;
                // Down selects item 2; Enter on it raises Exiting a frame later.
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                d.Step();
                Assert.True(exiting);
            }
        }
    }
}
