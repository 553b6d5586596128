/*
 * Colours a zone on the map by its owner. Setting owner starts a coroutine that fades the zone
 * sprite out, swaps in the new owner's sprite and fades it back in, each fade taking fadeTime
 * seconds. Awake finds the SpriteRenderer and removes this component if there is none.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Играется с яркостью и спрайтом зоны, закрашивая её в цвет на миникарте и карте;
/// зона плавно гаснет и появляется при изменении хозяина территории, когда перекрашивается
/// </summary>
public class MapZoneOwner : MonoBehaviour
{
    public static Color cHidden = new Color(1, 1, 1, 0);
    public static float fadeTime = 1;
    /// <summary>
    /// покрашенный спрайт
    /// </summary>
    public SpriteRenderer zoneRenderer;
    /// <summary>
    /// Хозяин зоны
    /// </summary>
    [SerializeField]
    private MapZoneOwner.Owner _owner;
    private Coroutine changing;

    public MapZoneOwner.Owner owner
    {
        get { return _owner; }
        // Each assignment stops the running change and starts its own coroutine. _owner changes only after the fade-out
        // finishes, so reading owner during a fade still returns the old value.
        set
        {
            if (changing != null) StopCoroutine(changing);
            changing = StartCoroutine(ChangeOwner(value));
        }
    }
    public enum Owner { None, Player, Martinez }
    public MapZoneOwner.Owner chTo;

    public Sprite[] zoneSprites;

    void Awake()
    {
        if (zoneRenderer == null)
        {
            zoneRenderer = GetComponent<SpriteRenderer>();
        }

        if (zoneRenderer == null)
        {
            Debug.LogError("No zone sprite to change on gameobject " + gameObject.name);
            Destroy(this);
            return;
        }
    }

    IEnumerator ChangeOwner(Owner nO)
    {
        // Setting the current owner again only brings its sprite back to full colour.
        if (nO == _owner)
        {
            if (_owner != Owner.None) zoneRenderer.color = Color.white;
            yield break;
        }

        if (_owner != Owner.None)
        {
            // Real time is used, so the fade also runs while Time.timeScale is zero.
            float t = Time.realtimeSinceStartup;
            float t1 = t + fadeTime;
            while (t < t1)
            {
                t = Time.realtimeSinceStartup;
                // The lerp factor runs from 1 to 0, taking the colour from white to transparent
                // white: a fade-out.
                zoneRenderer.color = Color.Lerp(cHidden, Color.white, (t1 - t) / fadeTime);
                yield return null;
            }
        }
        _owner = nO;
        if (_owner != Owner.None)
        {
            // Owners map to sprites by their value minus one: Player uses index 0 and the next
            // owner index 1. None gets no sprite and stays faded out.
            zoneRenderer.sprite = zoneSprites[(int)_owner - 1];

            float t = Time.realtimeSinceStartup;
            float t1 = t + fadeTime;
            while (t < t1)
            {
                t = Time.realtimeSinceStartup;
                // Here the same 1-to-0 factor goes from transparent to white, fading the new
                // sprite in.
                zoneRenderer.color = Color.Lerp(Color.white, cHidden, (t1 - t) / fadeTime);
                yield return null;
            }
        }
    }
}
