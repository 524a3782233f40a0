// Small working replacement of the DressMySlugcat members the plug-in calls: it keeps each slugcat's default look.
using System.Collections.Generic;
using UnityEngine;

namespace DressMySlugcat
{
    public static class SpriteDefinitions
    {
        public static readonly Dictionary<(string Slugcat, int PlayerNumber), Customization> SlugcatDefaults = new();

        public static void AddSlugcatDefault(Customization customization) => SlugcatDefaults[(customization.Slugcat, customization.PlayerNumber)] = customization;
    }

    public class Customization
    {
        public string Slugcat;
        public int PlayerNumber;
        public List<CustomSprite> CustomSprites;
        public CustomTail CustomTail;
    }

    public class CustomSprite
    {
        public string Sprite, SpriteSheetID;
        public Color Color;
    }

    public class CustomTail
    {
        public float Length, Wideness, Roundness;
        public bool AsymTail, ForbidTailResize, CustTailShape;
        public Color Color;
    }
}
