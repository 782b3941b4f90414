/*
 * Checks the player's controls in SampleScene: W moves along z, Space jumps and lands back at
 * rest, and neither key moves the player once FirstPersonMovement and Jump are disabled.
 */
using UnityEngine;
using Xunit;

public class MovementTests
{
    [Fact]
    public void WMovesForwardSpaceJumpsAndNeitherWorksWhileDisabled()
    {
        Game.Open("SampleScene");
        Transform player = Play.Player;
        Input.SetKey(KeyCode.W, true);
        Play.Wait(0.5f);
        Input.SetKey(KeyCode.W, false);
        Engine.Frame();
        // Half a second of W covers 2 to 3 units, about 4 to 6 units per second.
        Assert.InRange(player.position.z, 2f, 3f);
        Assert.Equal(0f, player.position.x, 3);

        Play.Press(KeyCode.Space);
        Play.Wait(0.3f);
        Assert.True(player.position.y > 1.5f);
        Play.Wait(1.5f);
        // y = 1 is where the stub physics rests a body of y scale 2.
        Assert.Equal(1f, player.position.y, 3);

        player.GetComponent<FirstPersonMovement>().enabled = false;
        player.GetComponent<Jump>().enabled = false;
        Vector3 before = player.position;
        Input.SetKey(KeyCode.W, true);
        Play.Press(KeyCode.Space);
        Play.Wait(0.5f);
        Input.SetKey(KeyCode.W, false);
        Assert.Equal(before, player.position);
    }
}
