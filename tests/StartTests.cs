/*
 * Starts the game, lets it run one second, then checks the screen text for the star count, level
 * title, two buttons, a block's health and the cannon.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void HomeScreenShowsStarsTitleButtonsBlocksAndCannon()
    {
        using (TestGame game = new TestGame())
        {
            game.Wait(1);
            string screen = game.Show();
            // Zero stars, since each TestGame starts from an empty PlayerPrefs folder.
            Assert.Contains("lb_starcount \"0/90\"", screen);
            Assert.Contains("tx_level \"Level 1\"", screen);
            Assert.Contains("btn_maplist [btn_maplist] (button)", screen);
            Assert.Contains("btn_setting [btn_setting] (button)", screen);
            Assert.Contains("Model_Square(Clone)/tx_health \"2\"", screen);
            Assert.Contains("ball/gunsight [cannon]", screen);
        }
    }
}
