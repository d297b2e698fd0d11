/*
 * Reads and writes one text per key. The callback runs once and synchronously with the key, the
 * text (null when a read fails) and the caught exception or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Keeps each key's text in a file of its own in Application.persistentDataPath
public static class DataAccess
{
    public static void Load(string key, Action<KeyValuePair<string, string>, Exception> callback)
    {
        string text;
        try
        {
            // The key Achievements reads persistentDataPath/Achievements.json.
            text = File.ReadAllText(GetPath(key));
        }
        catch (Exception ex)
        {
            callback(new KeyValuePair<string, string>(key, null), ex);
            return;
        }
        // The success callback runs outside the try, so an exception thrown by the callback itself
        // is not reported as a read error.
        callback(new KeyValuePair<string, string>(key, text), null);
    }

    public static void Save(string key, string text, Action<KeyValuePair<string, string>, Exception> callback)
    {
        try
        {
            // Creates the folder first, since WriteAllText fails when the directory is missing.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(GetPath(key), text);
        }
        catch (Exception ex)
        {
            callback(new KeyValuePair<string, string>(key, text), ex);
            return;
        }
        callback(new KeyValuePair<string, string>(key, text), null);
    }

    static string GetPath(string key)
    {
        return Path.Combine(Application.persistentDataPath, key + ".json");
    }
}
