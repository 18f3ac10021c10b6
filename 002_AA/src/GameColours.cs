/*
 * Holds the game's shared colours as editable fields: medal colours chosen by medal type, and four
 * tree palettes from which a seeded pick returns one colour. Each tree getter hands its palette to
 * Pick, which seeds a new System.Random and takes one index, so the same seed and palette always
 * give the same colour.
 */
using UnityEngine;

/// <summary>
/// The game's shared colours (Resources/GameColours). Tree palettes give each tree a colour
/// picked by a seed, so the same seed always gets the same colour.
/// </summary>
public class GameColours : ResourceSingleton<GameColours>
{
    public Color MEDAL_GOLD = new Color(1f, 0.84f, 0f);
    public Color MEDAL_SILVER = new Color(0.75f, 0.75f, 0.78f);
    public Color MEDAL_BRONZE = new Color(0.8f, 0.5f, 0.2f);
    public Color UI_PORT_BOAT_CURRENT = new Color(0.45f, 0.85f, 0.35f);
    public Color MONUMENT_BOOST = new Color(1f, 0.8f, 0.25f);

    public Color32[] firTreeColours = { new Color32(52, 94, 48, 255), new Color32(61, 104, 52, 255), new Color32(45, 84, 50, 255) };
    public Color32[] cypressTreeColours = { new Color32(70, 100, 50, 255), new Color32(80, 110, 56, 255), new Color32(62, 92, 46, 255) };
    public Color32[] cactusTreeColours = { new Color32(96, 140, 80, 255), new Color32(108, 150, 86, 255), new Color32(88, 128, 74, 255) };
    public Color32[] gumTreeColours = { new Color32(110, 140, 70, 255), new Color32(122, 150, 76, 255), new Color32(100, 130, 64, 255) };

    /// <summary>
    /// Any medal type other than gold, silver or bronze falls back to white.
    /// </summary>
    public Color GetMedalColour(VictoryMedalType medalType)
    {
        switch (medalType)
        {
            case VictoryMedalType.GOLD:
                return MEDAL_GOLD;
            case VictoryMedalType.SILVER:
                return MEDAL_SILVER;
            case VictoryMedalType.BRONZE:
                return MEDAL_BRONZE;
            default:
                return Color.white;
        }
    }

    public Color32 GetRandomFirTree(int seed)
    {
        return Pick(firTreeColours, seed);
    }

    public Color32 GetRandomCypressTree(int seed)
    {
        return Pick(cypressTreeColours, seed);
    }

    public Color32 GetRandomCactusTree(int seed)
    {
        return Pick(cactusTreeColours, seed);
    }

    public Color32 GetRandomGumTree(int seed)
    {
        return Pick(gumTreeColours, seed);
    }

    private static Color32 Pick(Color32[] palette, int seed)
    {
        // A null or empty palette gives white instead of indexing out of range.
        if (palette == null || palette.Length == 0) return Color.white;
        // Next(3) returns 0, 1 or 2, so every palette entry can be picked. A fresh generator per
        // call means the result depends only on the seed, not on earlier picks.
        return palette[new System.Random(seed).Next(palette.Length)];
    }
}
