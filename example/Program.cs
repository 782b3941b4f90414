using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the engine's part on the stand-in, with the game's scenes, and plays it through.
Scenes.Register();
Engine.Load(0);
Engine.Frame();
Step("Play");
Object.FindObjectOfType<StartScene>().Menu();
Engine.Frame();
Level(true);
for (int i = 0; i < Scenes.Levels; i++)
    Level(false);
Step("Menu");
Object.FindObjectOfType<EndScene>().Menu();
Engine.Frame();
Step("Exit");
Object.FindObjectOfType<StartScene>().Exit();
Engine.Frame();
System.Console.WriteLine(Engine.Running ? "still running" : "quit");
return Engine.Running ? 1 : 0;

void Step(string what)
{
    System.Console.WriteLine($"== {SceneManager.GetActiveScene().name}, score {BookTriggerHandler.firstPhotoScore}: {what}");
}

// Reveals the clues, burns photo 1 and brings the object that they show, or a wrong one.
void Level(bool wrong)
{
    Vector3 rune = GameObject.Find("Rune").transform.position;
    Step("walk into the rune");
    Play.WalkTo(rune);
    Play.Wait(3.5f);
    Step("carry photo 1 into the book");
    Play.Take(GameObject.Find("Photo1"));
    Play.WalkTo(GameObject.Find("Book").transform.position, 0.5f);
    Play.Wait(1.5f);
    Step(GameObject.Find("Door") ? "the door stands" : "the door is gone");
    int id = Object.FindObjectOfType<ItemManager>().currentItemID;
    Step(wrong ? "bring a wrong object" : $"bring object {id}, as the clues show");
    Play.Take(GameObject.Find("Item" + (wrong ? (id + 1) % 9 : id)));
    Play.WalkTo(rune);
    Play.Wait(4f);
    if (wrong)
        Step($"monsters: {System.Linq.Enumerable.Count(new[] { "Squid0", "Squid1", "Squid2" }, n => GameObject.Find(n))}");
    Play.Wait(4f);
}
