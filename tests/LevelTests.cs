/*
 * Plays the example's first level through Game.Open and the Play helpers, then checks the scene
 * after whole frames or stretches of simulated time. Each test reopens SampleScene with the
 * scripts' static state reset, moves or aims the player, presses keys or calls a script's public
 * method, and asserts on objects found by name, their components and static fields such as
 * BookTriggerHandler.firstPhotoScore and ItemState.usedIds. The tests cover carrying photos, the
 * book burning one, the clues' reveal and motion, the used item ids, both outcomes at the rune,
 * and the screen fade and damage vignette.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Object here is UnityEngine.Object, since System is not imported; the first live object of
    /// the type is returned.
    /// </summary>
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    [Fact]
    public void PicksUpOneObjectAtATimeAndDropsIt()
    {
        Game.Open("SampleScene");
        GameObject photo1 = GameObject.Find("Photo1"), photo2 = GameObject.Find("Photo2");
        // Standing 1.5 units off and aiming at photo 2 must, after one frame, light only its
        // "Line" child, so the highlight follows the gaze.
        Play.WalkTo(photo2.transform.position, 1.5f);
        Play.Look(photo2.transform.position);
        Engine.Frame();
        Assert.True(photo2.transform.Find("Line").gameObject.activeSelf);
        Assert.False(photo1.transform.Find("Line").gameObject.activeSelf);

        Play.Press(KeyCode.E);
        // Once held, the photo sits under HoldPoint on layer 6 as a kinematic trigger, so stub
        // physics no longer moves it.
        Assert.Equal("HoldPoint", photo2.transform.parent.gameObject.name);
        Assert.Equal(6, photo2.layer);
        Assert.True(photo2.GetComponent<Collider>().isTrigger);
        Assert.True(photo2.GetComponent<Rigidbody>().isKinematic);
        // A local offset still above 0.1 units shows it glides to the hold point; after a second
        // it is within about 0.03 (square root of 0.001).
        Assert.True(photo2.transform.localPosition.sqrMagnitude > 0.01f);
        Play.Wait(1f);
        Assert.True(photo2.transform.localPosition.sqrMagnitude < 0.001f);

        // Photo 1 comes first in the frame: it is refused while the hand is full, then photo 2
        // sees E pressed while looking away and drops.
        Play.Look(photo1.transform.position);
        Play.Press(KeyCode.E);
        Assert.Null(photo1.transform.parent);
        Assert.Null(photo2.transform.parent);
        Assert.Equal(0, photo2.layer);
        Assert.False(photo2.GetComponent<Collider>().isTrigger);
        // Above 0.5 means it was let go from where it was held. In the stub physics it comes to
        // rest at half its y scale, so 0.15 means a scale of 0.3.
        Assert.True(photo2.transform.position.y > 0.5f);
        Play.Wait(1f);
        Assert.Equal(0.15f, photo2.transform.position.y, 3);
    }

    /// <summary>
    /// The first photo taken to the book burns; points is 1 only when that photo is Photo1.
    /// </summary>
    [Theory]
    [InlineData("Photo1", "Photo2", 1)]
    [InlineData("Photo2", "Photo1", 0)]
    public void BookBurnsOnlyTheFirstPhotoAndScoresAfterPhoto1(string first, string second, int points)
    {
        Game.Open("SampleScene");
        BookTriggerHandler book = Find<BookTriggerHandler>();
        GameObject photo = GameObject.Find(first), other = GameObject.Find(second), door = GameObject.Find("Door");
        Play.Take(photo);
        Play.WalkTo(book.transform.position, 0.5f);
        // Walking into the book takes the photo from the hand and it shrinks while it waits to be
        // destroyed.
        Assert.Null(photo.transform.parent);
        Assert.InRange(photo.transform.localScale.x, 0.01f, 0.29f);
        Play.Wait(book.destructionDelay);
        // Comparing to null uses UnityEngine.Object's equality, which is true once the object is
        // destroyed; the door goes with the photo.
        Assert.True(photo == null);
        Assert.True(door == null);
        // upScore is called directly, giving 1 after Photo1 burned first and 0 after Photo2.
        book.upScore();
        Assert.Equal(points, BookTriggerHandler.firstPhotoScore);

        Play.Take(other);
        Play.WalkTo(book.transform.position, 0.5f);
        Play.Wait(book.destructionDelay);
        // The second photo is not burned, yet upScore still adds the same amount again, giving 2
        // or 0.
        Assert.False(other == null);
        book.upScore();
        Assert.Equal(2 * points, BookTriggerHandler.firstPhotoScore);
    }

    [Fact]
    public void CluesAppearAtTheAnchorsOneAfterAnother()
    {
        Game.Open("SampleScene");
        Engine.Frame();
        ItemManager manager = Find<ItemManager>();
        // The clue for the current item is cloned once per anchor, under the names Clue{id}_0 to
        // Clue{id}_2.
        GameObject[] copies = Enumerable.Range(0, 3).Select(k => GameObject.Find($"Clue{manager.currentItemID}_{k}(Clone)")).ToArray();
        for (int k = 0; k < 3; k++)
            Assert.Equal(manager.anchorPoints[k].position, copies[k].transform.position);
        Material[] clues = copies.Select(c => c.GetComponent<Renderer>().material).ToArray();
        // Clues start fully transparent; alpha is read both through color and through the
        // _BaseColor property.
        Assert.Equal(0f, clues[0].color.a);
        Assert.Equal(0f, clues[2].GetColor("_BaseColor").a);
        int fired = 0;
        manager.OnAllRevealed.AddListener(() => fired++);

        manager.StartRevealSequence();
        // At 1.5 s the first clue is opaque, the second is partway and the third untouched, so
        // they fade in one after another. OnAllRevealed fires once, after the last clue.
        Play.Wait(1.5f);
        Assert.Equal(1f, clues[0].color.a);
        Assert.InRange(clues[1].color.a, 0.1f, 0.9f);
        Assert.Equal(0f, clues[2].GetColor("_BaseColor").a);
        Assert.Equal(0, fired);
        Play.Wait(2f);
        Assert.Equal(1f, clues[2].GetColor("_BaseColor").a);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void UsedIdsAreLeftOutOfTheNextPickAndResetTakesOnlyNine()
    {
        Game.Open("SampleScene");
        Engine.Frame();
        ItemManager manager = Find<ItemManager>();
        int id = manager.currentItemID;
        // The deleted id is held in static state, so after reloading the scene and two frames the
        // new manager picks another id and leaves the old one out of StaticItemList.
        manager.DeleteItem();
        SceneManager.LoadScene("SampleScene");
        Engine.Frame();
        Engine.Frame();
        manager = Find<ItemManager>();
        Assert.NotEqual(id, manager.currentItemID);
        Assert.DoesNotContain(ItemManager.StaticItemList, item => item.id == id);

        // A list one short of allItems leaves usedIds untouched; the full list clears it and
        // refills StaticItemList with 9 items.
        ItemManager.ResetList(manager.allItems.Skip(1).ToArray());
        Assert.Contains(id, ItemState.usedIds);
        ItemManager.ResetList(manager.allItems);
        Assert.Empty(ItemState.usedIds);
        Assert.Equal(9, ItemManager.StaticItemList.Count);
    }

    [Fact]
    public void RuneRevealsFirstThenTheRightObjectScoresAndLoadsTheNextLevel()
    {
        Game.Open("SampleScene");
        Engine.Frame();
        ItemManager manager = Find<ItemManager>();
        int fired = 0;
        manager.OnAllRevealed.AddListener(() => fired++);
        Vector3 rune = GameObject.Find("Rune").transform.position;
        // Standing on the rune with empty hands starts the reveal, and 3.5 s later OnAllRevealed
        // has fired once.
        Play.WalkTo(rune);
        Play.Wait(3.5f);
        Assert.Equal(1, fired);

        Play.Take(GameObject.Find("Photo1"));
        Play.WalkTo(GameObject.Find("Book").transform.position, 0.5f);
        int id = manager.currentItemID;
        Play.Take(GameObject.Find("Item" + id));
        Transform player = Play.Player;
        // With the matching item in hand, the rune marks its id as used and freezes the player by
        // turning off movement, jumping and physics. The score is still the 1 earned by burning
        // Photo1, and Level2 loads after about 6 s.
        Play.WalkTo(rune);
        Assert.Equal(1, BookTriggerHandler.firstPhotoScore);
        Assert.Contains(id, ItemState.usedIds);
        Assert.False(player.GetComponent<FirstPersonMovement>().enabled);
        Assert.False(player.GetComponent<Jump>().enabled);
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Play.Wait(6.1f);
        Assert.Equal("Level2", Game.Scene);
    }

    [Fact]
    public void RuneShowsTheMonstersOneByOneForAWrongObjectAndReloads()
    {
        Game.Open("SampleScene");
        Engine.Frame();
        runeScript rune = Find<runeScript>();
        GameObject[] squid = Game.Field<GameObject[]>(rune, "squid");
        Image vignette = GameObject.Find("Vignette").GetComponent<Image>();
        Play.WalkTo(rune.transform.position);
        // Adding 1 modulo 9 always picks an item other than the current one and wraps id 8 to
        // Item0.
        Play.Take(GameObject.Find("Item" + (Find<ItemManager>().currentItemID + 1) % 9));
        Play.WalkTo(rune.transform.position, 1.4f);
        // Nothing shows at first; after 1 s the first monster appears and the vignette passes half
        // alpha, and by 3 s the third is shown.
        Assert.False(squid[0].activeSelf);

        Play.Wait(1f);
        Assert.True(squid[0].activeSelf);
        Assert.False(squid[1].activeSelf);
        Assert.True(vignette.color.a > 0.5f);
        Play.Wait(2f);
        Assert.True(squid[2].activeSelf);
        Play.Wait(3f);
        // The reload destroys the old monsters and resets the score and usedIds, so a wrong item
        // costs all progress.
        Assert.Equal("SampleScene", Game.Scene);
        Assert.True(squid[0] == null);
        Assert.Equal(0, BookTriggerHandler.firstPhotoScore);
        Assert.Empty(ItemState.usedIds);
    }

    [Fact]
    public void ScreenOpensBlackClearsAndAppearsFromWhereItIs()
    {
        Game.Open("SampleScene");
        Image screen = GameObject.Find("DeadScreen").GetComponent<Image>();
        FadeInOutImage fade = screen.GetComponent<FadeInOutImage>();
        Assert.Equal(1f, screen.color.a);
        // The screen opens black and is clear after fadeOutDuration plus one frame.
        Play.Wait(fade.fadeOutDuration + Time.deltaTime);
        Assert.Equal(0f, screen.color.a);

        fade.StartFadeOut();
        Play.Wait(0.5f);
        float half = screen.color.a;
        // Appear starts from the half-faded alpha rather than from zero, so after one frame alpha
        // is only slightly higher, and it is opaque after appearDuration.
        fade.Appear();
        Engine.Frame();
        Assert.InRange(screen.color.a, half + 0.001f, half + 0.05f);
        Play.Wait(fade.appearDuration);
        Assert.Equal(1f, screen.color.a);
    }

    [Fact]
    public void VignetteFlashesAndStartsAgainOnASecondHit()
    {
        Game.Open("SampleScene");
        UIDamageVignette vignette = Find<UIDamageVignette>();
        // A hit flashes to near maxAlpha, and the vignette then fades.
        vignette.OnTakeDamage();
        float first = vignette.vignetteImage.color.a;
        Assert.InRange(first, vignette.maxAlpha - 0.05f, vignette.maxAlpha);
        Play.Wait(0.2f);
        float later = vignette.vignetteImage.color.a;
        Assert.True(later < first);

        // A second hit restarts the flash at exactly the first value, and it fades along the same
        // curve; by 0.9 s it is at or below zero.
        vignette.OnTakeDamage();
        Assert.Equal(first, vignette.vignetteImage.color.a);
        Play.Wait(0.2f);
        Assert.Equal(later, vignette.vignetteImage.color.a);
        Play.Wait(0.5f);
        Assert.True(vignette.vignetteImage.color.a <= 0f);
    }

    [Fact]
    public void ClueFloatsAroundWhereItStartedAndPulses()
    {
        Game.Open("SampleScene");
        Engine.Frame();
        Transform clue = GameObject.Find($"Clue{Find<ItemManager>().currentItemID}_0(Clone)").transform;
        FloatingPulse pulse = clue.GetComponent<FloatingPulse>();
        Vector3 start = clue.position;
        float size = clue.localScale.x, low = start.y, high = start.y, small = size, big = size;
        // Over 350 frames x and z stay fixed while y swings by floatAmplitude around the start and
        // scale by pulseAmplitude. The 95% lower bounds require both extremes to be reached within
        // that time.
        for (int i = 0; i < 350; i++)
        {
            Engine.Frame();
            Assert.Equal(start.x, clue.position.x);
            Assert.Equal(start.z, clue.position.z);
            low = System.MathF.Min(low, clue.position.y);
            high = System.MathF.Max(high, clue.position.y);
            small = System.MathF.Min(small, clue.localScale.x);
            big = System.MathF.Max(big, clue.localScale.x);
        }
        Assert.InRange(start.y - low, pulse.floatAmplitude * 0.95f, pulse.floatAmplitude + 0.0001f);
        Assert.InRange(high - start.y, pulse.floatAmplitude * 0.95f, pulse.floatAmplitude + 0.0001f);
        Assert.InRange(small, size * (1 - pulse.pulseAmplitude) - 0.0001f, size * 0.99f);
        Assert.InRange(big, size * 1.01f, size * (1 + pulse.pulseAmplitude) + 0.0001f);
    }
}
