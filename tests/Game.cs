using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static string Scene => SceneManager.GetActiveScene().name;

    // Loads one of the example's scenes, with the scripts' static state as at a new start.
    public static void Open(string scene)
    {
        Scenes.Register();
        BookTriggerHandler.firstPhotoScore = 0;
        ItemState.usedIds.Clear();
        Engine.Running = true;
        Engine.Load(Engine.BuildList.FindIndex(s => s.name == scene));
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
