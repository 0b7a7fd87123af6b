/*
 * Holds the letter tiles' bottom sprites and a table of per-word colour pairs, reached through the
 * MonoSingleton instance. A tile takes either a random plain bottom from charBottomRandom or, for
 * a word index, a first-letter entry whose index wraps around the table. Each entry pairs a sprite
 * with a dark colour and a light colour.
 */
using System;
using SelbeRix.Utils;
using UnityEngine;

/// <summary>
/// The tiles' sprites and word colours. The sprites are blank placeholders.
/// </summary>
public class GameSprites : MonoSingleton<GameSprites>
{
    /// <summary>
    /// A word's first-letter look: one sprite plus the dark and light colours used with it.
    /// </summary>
    [Serializable]
    public class FirstLetterSprite
    {
        public Sprite charBottom;
        public Color colorValueDark;
        public Color colorValueLight;

        public FirstLetterSprite(string name, Color dark, Color light)
        {
            // Each entry makes a new Sprite from the given name, so no two entries share a sprite
            // object.
            charBottom = new Sprite(name);
            colorValueDark = dark;
            colorValueLight = light;
        }
    }

    public Sprite charBottomNormal = new Sprite("charBottomNormal");

    public Sprite[] charBottomRandom = { new Sprite("charBottom0"), new Sprite("charBottom1"), new Sprite("charBottom2") };

    /// <summary>
    /// One colour a word, by word index.
    /// </summary>
    public FirstLetterSprite[] firstLetterSprites =
    {
        new FirstLetterSprite("charBottomFirst0", new Color(0.80f, 0.25f, 0.25f), new Color(1.00f, 0.55f, 0.55f)),
        new FirstLetterSprite("charBottomFirst1", new Color(0.20f, 0.45f, 0.80f), new Color(0.50f, 0.70f, 1.00f)),
        new FirstLetterSprite("charBottomFirst2", new Color(0.25f, 0.65f, 0.30f), new Color(0.55f, 0.90f, 0.60f)),
        new FirstLetterSprite("charBottomFirst3", new Color(0.85f, 0.60f, 0.15f), new Color(1.00f, 0.80f, 0.45f)),
        new FirstLetterSprite("charBottomFirst4", new Color(0.55f, 0.30f, 0.75f), new Color(0.78f, 0.58f, 0.95f)),
        new FirstLetterSprite("charBottomFirst5", new Color(0.15f, 0.65f, 0.65f), new Color(0.45f, 0.90f, 0.90f)),
        new FirstLetterSprite("charBottomFirst6", new Color(0.85f, 0.35f, 0.60f), new Color(1.00f, 0.62f, 0.80f)),
        new FirstLetterSprite("charBottomFirst7", new Color(0.50f, 0.55f, 0.15f), new Color(0.78f, 0.82f, 0.42f)),
        new FirstLetterSprite("charBottomFirst8", new Color(0.45f, 0.35f, 0.25f), new Color(0.72f, 0.60f, 0.48f)),
        new FirstLetterSprite("charBottomFirst9", new Color(0.35f, 0.40f, 0.50f), new Color(0.62f, 0.68f, 0.80f))
    };

    private readonly System.Random random = new System.Random();

    public Sprite GetRandomCharBottomSprite()
    {
        // random.Next(n) returns 0 to n - 1, so each of the three sprites is equally likely and
        // the index never runs past the array.
        return charBottomRandom[random.Next(charBottomRandom.Length)];
    }

    public FirstLetterSprite GetFirstLetterSprite(int colorIndex)
    {
        // The index wraps over the ten entries, so word 12 gets entry 2. A negative index keeps
        // its sign under %, so -1 gives -1 and the array access throws.
        return firstLetterSprites[colorIndex % firstLetterSprites.Length];
    }
}
