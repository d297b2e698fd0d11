// The start: does what the Unity player does. It builds the scenes, loads the first, and plays them from typed lines.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Register();
SceneManager.LoadSceneAsync(0);
Engine.Play(1);
Console.WriteLine("Saves: " + Application.persistentDataPath);
Console.WriteLine(Player.Screen());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    try
    {
        Player.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
    Console.WriteLine(Player.Screen());
}
