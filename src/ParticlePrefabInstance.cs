/*
 * Spawns a copy of a particle prefab on Awake, applies settings to it, and then removes itself.
 * Subclasses add settings by overriding ParticleSettings; the base only sets the start colour. If
 * the prefab is missing or has no ParticleSystem, nothing is spawned and the component stays.
 */
using UnityEngine;

public class ParticlePrefabInstance : MonoBehaviour
{
    public Color Color;
    public bool UseStartColor = true;

    public GameObject Prefab;
    public bool InactiveAfterInstance;

    public bool UsePrefabPosition;
    public bool UsePrefabRotation = true;
    public bool UsePrefabScale = true;

    public bool SetHowChild;


    protected virtual void InitAwake()
    {
        // Проверка на префаб
        if (Prefab == null || Prefab.GetComponent<ParticleSystem>() == null) return;

        // Создание yра и настройка
        SetParticle();
    }

    protected virtual void SetParticle()
    {
        // The copy becomes a child of this object, or a sibling under its parent.
        Transform parentEffect = SetHowChild ? transform : transform.parent;
        Vector3 pos = UsePrefabPosition ? Prefab.transform.position : transform.position;

        GameObject ef = Instantiate(Prefab, pos, (UsePrefabRotation ? Prefab.transform.rotation : transform.rotation), parentEffect);
        Transform tf = ef.transform;
        if (UsePrefabScale) tf.localScale = Prefab.transform.localScale;

        ParticleSystem particle = ef.GetComponent<ParticleSystem>();
        ParticleSettings(particle);

        if(InactiveAfterInstance) ef.SetActive(false);

        // A child effect would be destroyed along with this object, so in that case only this
        // component is removed.
        if (!SetHowChild)
        {
            Destroy(gameObject, 0f);
        }
        else
        {
            Destroy(this, 0f);
        }

    }

    protected virtual void ParticleSettings(ParticleSystem ps)
    {
        if (UseStartColor)
        {
            ParticleSystem.MainModule mainModule = ps.main;
            mainModule.startColor = Color; // Установка цвета
        }
    }

    void Awake()
    {
        InitAwake();
    }
}
