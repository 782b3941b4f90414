/*
 * Checks the menu scenes: their script shows the cursor, and its Exit and Menu methods stop the
 * engine or load the next scene. It also checks that the Result scene chooses its ending from
 * BookTriggerHandler.firstPhotoScore.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    // StartScene in the main menu, EndScene on the end screens.
    [Theory]
    [InlineData("MainMenu", "SampleScene")]
    [InlineData("end1", "MainMenu")]
    public void ShowsTheCursorAndItsButtonsQuitOrLoad(string scene, string next)
    {
        Cursor.visible = false;
        Game.Open(scene);
        Engine.Frame();
        Assert.True(Cursor.visible);

        MonoBehaviour menu = Object.FindObjectOfType<MonoBehaviour>();
        menu.GetType().GetMethod("Exit").Invoke(menu, null);
        // Exit only clears Engine.Running here, so the test can still go on to call Menu.
        Assert.False(Engine.Running);
        menu.GetType().GetMethod("Menu").Invoke(menu, null);
        Engine.Frame();
        Assert.Equal(next, Game.Scene);
    }

    [Theory]
    [InlineData(4, "end1")]
    [InlineData(3, "end2")]
    public void ResultPicksTheEndingByScore(int score, string ending)
    {
        Game.Open("Result");
        BookTriggerHandler.firstPhotoScore = score;
        Engine.Frame();
        Assert.Equal(ending, Game.Scene);
    }
}
