/*
 * Applies a screen noise image effect by blitting each rendered frame through a material built
 * from a shader found by name. The material receives four tuning values, a wrapping time counter
 * and the source size. The four values are mirrored into static fields, so any code can change the
 * effect during play by writing those statics, and Update copies them back into the component each
 * frame.
 */
using UnityEngine;
using UnityEngine.Events;


[ExecuteInEditMode]
[AddComponentMenu("Filters/TV_NOISE")]
public class TV_NOISE : MonoBehaviour
{
    [Range(1, 256)]
    public float Cryptage = 64f;
    [Range(1, 100)]
    public float Parasite = 32f;
    [Range(0, 3)]
    public float Calibrage;
    [Range(0, 1)]
    public float WhiteParasite = 1f;

    /// <summary>
    /// Shared by every instance: the last instance to run Start or OnValidate sets them, and every
    /// instance reads them in Update.
    /// </summary>
    public static float ChangeValue;
    public static float ChangeValue2;
    public static float ChangeValue3;
    public static float ChangeValue4;



    private float TimeX = 1.0f;
    private Vector4 ScreenResolution;
    private Material SCMaterial;
    public Shader SCShader;


    public event UnityAction NotSupport;


    private Material material
    {
        get
        {
            if (SCMaterial == null)
            {
                SCMaterial = new Material(SCShader);
                // HideAndDontSave keeps the runtime material out of the scene, which is why
                // OnDisable destroys it explicitly; this property recreates it on next use.
                SCMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return SCMaterial;
        }
    }
    void Start()
    {
        ChangeValue = Cryptage;
        ChangeValue2 = Parasite;
        ChangeValue3 = Calibrage;
        ChangeValue4 = WhiteParasite;
        SCShader = Shader.Find("CameraFilterPack/TV_VHS");
        var graphicsDeviceType = SystemInfo.graphicsDeviceType;
        // On devices without image effect support the component disables itself, except on OpenGL
        // ES 3, and it raises NotSupport only in play mode.
        if (!SystemInfo.supportsImageEffects && graphicsDeviceType != UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3)
        {
            enabled = false;
            if (Application.isPlaying && NotSupport != null)
                NotSupport.Invoke();
            
            return;
        }
    }
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (SCShader != null)
        {

            TimeX += Time.deltaTime;
            // TimeX counts seconds and restarts at 0 after passing 100.
            if (TimeX > 100) TimeX = 0;
            material.SetFloat("_TimeX", TimeX);
            material.SetFloat("_Value", Cryptage);
            material.SetFloat("_Value2", Parasite);
            material.SetFloat("_Value3", Calibrage);
            material.SetFloat("_Value4", WhiteParasite);
            material.SetVector("_ScreenResolution", new Vector4(sourceTexture.width, sourceTexture.height, 0.0f, 0.0f));
            Graphics.Blit(sourceTexture, destTexture, material);

        }
        else
        {
            // Without a shader the frame is copied unchanged, so the camera still shows an image.
            Graphics.Blit(sourceTexture, destTexture);
        }
    }

    private void OnValidate()
    {
        ChangeValue = Cryptage;
        ChangeValue2 = Parasite;
        ChangeValue3 = Calibrage;
        ChangeValue4 = WhiteParasite;
    }

    void Update()
    {
        if (Application.isPlaying)
        {
            Cryptage = ChangeValue;
            Parasite = ChangeValue2;
            Calibrage = ChangeValue3;
            WhiteParasite = ChangeValue4;
        }
    }
    void OnDisable()
    {
        if (SCMaterial)
        {
            DestroyImmediate(SCMaterial);
        }
    }
}
