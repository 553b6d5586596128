/*
 * Collision masks per layer, built once by Init (GameController.Awake) and then served from a
 * table. MaskForLayer(12) is the mask of the layers that layer 12 collides with, so a cast can be
 * limited to what a body on that layer would hit. The physics here keeps no layer collision
 * matrix (every layer meets every layer), so each entry is the full mask. A call before Init
 * builds the table on the spot.
 */
public static class LayerClass
{
    public const int CountLayers = 32;

    /// <summary>
    /// Все слои
    /// </summary>
    private const int AllLayers = ~0;

    private static int[] m_Masks;

    /// <summary>
    /// Строит таблицу масок столкновений слоев
    /// </summary>
    public static void Init()
    {
        if (m_Masks == null)
            m_Masks = new int[CountLayers];

        for (int layer = 0; layer < CountLayers; layer++)
        {
            m_Masks[layer] = AllLayers;
        }
    }

    /// <summary>
    /// Маска слоев, с которыми сталкивается слой layer; вне диапазона 0..31 — все слои
    /// </summary>
    public static int MaskForLayer(int layer)
    {
        if (layer < 0 || layer >= CountLayers)
            return AllLayers;

        if (m_Masks == null)
            Init();

        return m_Masks[layer];
    }
}
