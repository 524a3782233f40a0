// Stand-in for Futile, the game's sprite library: atlases loaded from the mod folder and sprites made from them.
// The mod folder is the folder the host runs from, where the build puts the plug-in's DLL and its atlases.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Futile
{
    public static FAtlasManager atlasManager = new();
}

public class FAtlasManager
{
    readonly List<string> atlases = new() { "Futile_White" };

    public bool DoesContainAtlas(string name) => atlases.Contains(name);

    public void LoadImage(string imagePath)
    {
        File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, imagePath + ".png"));
        atlases.Add(imagePath);
    }
}

public class FContainer { }

public class FSprite
{
    public Color color = Color.white;
    public readonly string element;

    public FSprite(string elementName, bool quadType = true)
    {
        if (!Futile.atlasManager.DoesContainAtlas(elementName)) throw new ArgumentException("Couldn't find element named '" + elementName + "'");
        element = elementName;
    }
}
