/*
 * The test drives MenuController's screen stack directly with bare ScreenBase objects. It shows
 * that the last screen added has the focus and that removing a screen fires its CloseEvent.
 * Removing the bottom screen shifts the others down, and the stack takes no more than three
 * screens.
 */
using System;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    [Collection("game")]
    public class MenuTests
    {
        private readonly GameFixture _Game;

        public MenuTests(GameFixture game)
        {
            _Game = game;
        }

        [Fact]
        public void ScreenStackHoldsThreeAndFocusesTheLastOpenAfterARemove()
        {
            _Game.Clear();
            ScreenBase a = new ScreenBase(), b = new ScreenBase(), c = new ScreenBase();
            bool closed = false;
            b.CloseEvent += sender => closed = true;
            MenuController.AddScreen(a);
            MenuController.AddScreen(b);
            MenuController.AddScreen(c);
            Assert.Same(c, MenuController.CurrentScreen);

            MenuController.RemoveScreen(c);
            MenuController.RemoveScreen(b);
            Assert.True(closed);
            Assert.Same(a, MenuController.CurrentScreen);

            MenuController.AddScreen(c);
            MenuController.RemoveScreen(a);
            // After a is removed, c moves down to slot 0 and slot 1 is empty, so the stack keeps
            // no gaps.
            Assert.Same(c, MenuController.Screens[0]);
            Assert.Null(MenuController.Screens[1]);
            Assert.Same(c, MenuController.CurrentScreen);
            MenuController.RemoveScreen(c);

            for (int i = 0; i < 3; i++)
            {
                MenuController.AddScreen(new ScreenBase());
            }
            // Assert.Throws matches the exact type, so the stack full of three must throw a plain
            // Exception.
            Assert.Throws<Exception>(() => MenuController.AddScreen(new ScreenBase()));
            _Game.Clear();
        }
    }
}
