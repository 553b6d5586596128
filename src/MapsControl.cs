/*
 * Switches between the minimap and the big map. At Start it subscribes to the game panel's minimap
 * button and the pause panel's activity event, then shows the minimap. Clicking the minimap opens
 * the big map and hides the minimap, and when the pause panel reports status false the minimap
 * returns. The icon system in MapObjects is turned off only when the other map's component is not
 * enabled, and it is turned on whenever a map is shown.
 */
using UnityEngine;
using Maps;

/// <summary>
/// Управление картами - миникарта и большая карта
/// </summary>
public class MapsControl : MonoBehaviour
{
    /// <summary>
    /// Большая карта
    /// </summary>
    [HideInInspector]
    public NewMapController BigMap;

    /// <summary>
    /// Миникарта
    /// </summary>
    [HideInInspector]
    public NewMiniMapController MiniMap;

    /// <summary>
    /// Объекты карты
    /// </summary>
    [HideInInspector]
    public MapObjectController MapObjects;

    void Start()
    {
        MonoSingleton<UIGamePanel>.I.ClickButtonMiniMap += OnClickMiniMap;
        MonoSingleton<UIPausePanel>.I.Activity += OnActivityPausePanel;
        HideMap();
        ShowMiniMap();
    }

    private void OnClickMiniMap()
    {
        ShowMap();
        HideMiniMap();
    }

    private void OnActivityPausePanel(int id, bool status)
    {
        // Only status false restores the minimap; status true changes nothing here.
        if(status == false)
        {
            HideMap();
            ShowMiniMap();
        }
    }
    /// <summary>
    /// Спрятать карту
    /// </summary>
    public void HideMap()
    {
        BigMap.Show(false);
        // MapObjects stays on while the minimap component is still enabled.
        if (MiniMap != null && !MiniMap.enabled)
            if (MapObjects != null)
                MapObjects.Active(false);
    }
    /// <summary>
    /// Спрятать миникарту
    /// </summary>
    public void HideMiniMap()
    {
        MiniMap.Show(false);
        // The icon system stays on while the big map component is enabled.
        if (!BigMap.enabled)
            MapObjects.Active(false);
    }
    /// <summary>
    /// Показать большую карту
    /// </summary>
    public void ShowMap()
    {
        BigMap.Show(true);
        if (!MapObjects.isActiveAndEnabled)
            MapObjects.Active(true);
    }
    /// <summary>
    /// Показать миникарту
    /// </summary>
    public void ShowMiniMap()
    {
        if (MiniMap != null)
        {
            MiniMap.Show(true);
        }
        if (MapObjects != null)
            if (!MapObjects.isActiveAndEnabled)
                MapObjects.Active(true);
    }

    /// <summary>
    /// Показать/спрятать карту
    /// </summary>
    /// <param name="state">true - показать, false - спрятать</param>
    public void ShowMap(bool state)
    {
        if (state) ShowMap();
        else HideMap();
    }

    /// <summary>
    /// Показать/спрятать миникарту
    /// </summary>
    /// <param name="state">true - показать, false - спрятать</param>
    public void ShowMiniMap(bool state)
    {
        if (state) ShowMiniMap();
        else HideMiniMap();
    }

}
