/*
 * Shared random source of the AI, spawners and loot: MasterScript.rand.Next(min, max) with max
 * excluded, and NextDouble. One System.Random for the whole game, so the code does not build a
 * new one per call (two made in the same tick would give the same numbers).
 */
public static class MasterScript
{
    public static readonly System.Random rand = new System.Random();
}
