/*
 * Renders one model into the camera's target texture. Set moves the model under the placement
 * transform and puts its renderers on the "GunsCamera" layer. SetCamera then centers the camera
 * rig on the renderers and sizes an orthographic view from their bounds and the texture's
 * width-to-height ratio, and Set enables the camera. The texture methods create or assign that
 * target and record its ratio. Active(false) clears the target and, when TimerDiferredRelease is
 * positive, releases the texture after that much unscaled time. Every method relies on the
 * references OnAwake resolves.
 */
using UnityEngine;

public class CameraViewModel : MonoSingleton<CameraViewModel>
{
    /// <summary>
    /// Side length of the square texture that SetDefaultTexture creates.
    /// </summary>
    const int quadroSizeTexture = 512;

    #region Параметры
	[Header("и будет автореализация RenderTexture")]
	[Header("Сделай положительное время")]
    public float TimerDiferredRelease = -1f;
    #endregion

    #region Компоненты
    Transform CameraTF;
    Transform CameraRoot;
    Transform CameraPivot;

    Camera Cam;

    Transform PlaceModel;
    RotateObjectOnPlace RotateScript;

    Transform targetTF;
    GameObject targetGO;

    int modelLayer;
    #endregion

    Coroutine deferred;
    /// <summary>
    /// Width divided by height of the last texture given to a SetRenderTexture overload, and 0
    /// until one runs; SetCamera divides by it, so a texture should be set before Set.
    /// </summary>
    float m_TextureRatio;
    /// <summary>
    /// Only the texture this component created is destroyed when replaced; textures passed in from
    /// outside are only released.
    /// </summary>
    RenderTexture m_OwnedTexture;

    protected override void OnAwake()
    {
        modelLayer = LayerMask.NameToLayer("GunsCamera");

        var go = gameObject;
        var tf = transform;

        // The camera may be inactive; the hierarchy must be root, then pivot, then camera, or the
        // two parent lookups pick the wrong transforms.
        Cam = tf.GetComponentInChildren<Camera>(true);
        CameraTF = Cam.transform;
        CameraPivot = CameraTF.parent;
        CameraRoot = CameraPivot.parent;
        PlaceModel = tf.Find("PlaceModel");
        RotateScript = go.GetComponentInChildren<RotateObjectOnPlace>(true);

        RotateScript.enabled = false;
    }

    #region Main
    public void Set(GameObject model, float defaultRatio = 1f)
    {
        if (model == null) return;

        targetGO = model;
        targetTF = model.transform;

        // SetCamera collects only active renderers, so an inactive model would yield none and fail
        // at the first index.
        if (!targetGO.activeSelf) targetGO.SetActive(true);

        SetCamera(defaultRatio);
        Active(true);
    }

    public void SetRenderTexture(int w, int h, int d = 24, RenderTextureFormat format = RenderTextureFormat.ARGB32, RenderTextureReadWrite render = RenderTextureReadWrite.Default, bool releasePrev = true)
	{
		// The old target is kept so that it can be destroyed after the new texture replaces it,
		// but only when this component created it.
		var prev = Cam.targetTexture;
		if(releasePrev) ReleaseTexture();

        Cam.targetTexture = new RenderTexture(w, h, d, format, render);
		if (releasePrev && prev != null && prev == m_OwnedTexture) Destroy(prev);
		m_OwnedTexture = Cam.targetTexture;
		// For example, 1024 by 512 gives a ratio of 2.
		m_TextureRatio = (float)w / (float)h;
    }

	public void SetDefaultTexture(bool releasePrev = true)
	{
		SetRenderTexture(quadroSizeTexture, quadroSizeTexture, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, releasePrev);
	}

    public void SetRenderTexture(RenderTexture newRT, bool releasePrev = true)
    {
        if (releasePrev) ReleaseTexture();
        Cam.targetTexture = newRT;
        // A null texture leaves the previous ratio in place.
        if (newRT != null) m_TextureRatio = (float)newRT.width / (float)newRT.height;
    }

    public void RemoveRenderTexture(bool releasePrev = true)
    {
        SetRenderTexture((RenderTexture)null, releasePrev);
    }

    public void ReleaseTexture()
    {
        var tex = Cam.targetTexture;
        // Release frees the texture's memory but leaves the object assigned to the camera.
        if (tex != null) tex.Release();
    }

    public RenderTexture RenderTexture
    {
        get
        {
            return Cam.targetTexture;
        }
    }

    public void Active(bool state)
    {
        // Each call resets the root's yaw to -90 degrees, undoing any rotation given to the root
        // since the last call.
        CameraRoot.localRotation = Quaternion.Euler(0f, -90f, 0f);
        Cam.enabled = state;

        // Showing a model again before the delay ends cancels the pending release, so the texture
        // survives.
        if (deferred != null) StopCoroutine(deferred);

        if (state == false)
        {
            targetTF = null;
            targetGO = null;

            if (TimerDiferredRelease > 0f)
                deferred = StartCoroutine(DeferredRelease());
        }
    }

    System.Collections.IEnumerator DeferredRelease()
    {
        float timer = TimerDiferredRelease;
        while (timer > 0f)
        {
            // Counts down in unscaled time, so the release still happens while the game's time
            // scale is zero.
            timer -= TimeManager.UnscaledDeltaTime;
            yield return null;
        }
        ReleaseTexture();
    }
    #endregion

    void SetCamera2()
    {
		targetTF.SetParent(PlaceModel, true);
		targetTF.localPosition = TransUtil.V3Zero;
		targetTF.localRotation = TransUtil.RotZero;

		Renderer[] Renderers = targetGO.GetComponentsInChildren<MeshRenderer>(false);
		if (Renderers==null || Renderers.Length == 0) Renderers = targetGO.GetComponentsInChildren<Renderer>(false);

		Bounds bounds = Renderers[0].bounds;
		Renderers[0].gameObject.layer = modelLayer;

		Bounds rb;
		var center = bounds.center;
		for (int i=1; i<Renderers.Length; i++)
		{
			Renderers[i].gameObject.layer = modelLayer;

			rb = Renderers[i].bounds;
			bounds.Encapsulate(rb);
			center += rb.center;
		}
		center /= Renderers.Length;

		Vector3 size = bounds.size;

		float maxSize = size.x > size.y
			? size.x > size.z ? size.x : size.z
			: size.y > size.z ? size.y : size.z;

		float dist = (size.z + size.y + size.x) / 3f;
		// Distance at which maxSize fills the vertical field of view: for size 2 and a 60 degree
		// view, 1 / tan 30° ≈ 1.73.
		float dist2 = maxSize * 0.5f / Mathf.Tan(Cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		Vector3 po;
		po.x = po.y = 0f;
		po.z = -(dist2 + dist * 0.5f);
		CameraTF.localPosition = po;

		CameraRoot.position = center;
    }

	void SetCamera(float defaultRatio = 1f)
	{
		targetTF.SetParent(PlaceModel, true);
		targetTF.localPosition = TransUtil.V3Zero;
		targetTF.localRotation = TransUtil.RotZero;

		Renderer[] Renderers = targetGO.GetComponentsInChildren<MeshRenderer>(false);
		// Falls back to any renderer type when the model has no MeshRenderer.
		if (Renderers==null || Renderers.Length == 0) Renderers = targetGO.GetComponentsInChildren<Renderer>(false);

		Bounds bounds = Renderers[0].bounds;
		Renderers[0].gameObject.layer = modelLayer;

		Bounds rb;
		// The center is the average of the renderer centers, not the center of the combined
		// bounds.
		var center = bounds.center;
		for (int i=1; i<Renderers.Length; i++)
		{
			Renderers[i].gameObject.layer = modelLayer;
			
			rb = Renderers[i].bounds;
			bounds.Encapsulate(rb);
			center += rb.center;
		}
		center /= Renderers.Length;
		CameraRoot.position = center;

		Vector3 size = bounds.size;
		float maxSize = size.x > size.y
			? size.x > size.z ? size.x : size.z
			: size.y > size.z ? size.y : size.z;
		
		// With the root yawed -90 degrees under an unrotated parent, world z runs across the view
		// and y up it, so y over z is the model's on-screen height over width. For size (1, 2, 1),
		// defaultRatio 1 and texture ratio 1: maxSize 2, currRatio 0.5, and the smaller ratio
		// gives maxSize 4, a camera z of -8 and an orthographic size of 2.
		float currRatio = defaultRatio / (size.y / size.z);
		maxSize /= currRatio < m_TextureRatio ? currRatio : m_TextureRatio;

		float dist = (size.z + size.y + size.x) / 3f;
		Vector3 po;
		po.x = po.y = 0f;
		po.z = -maxSize * 2f;
		CameraTF.localPosition = po;

        Cam.orthographicSize = maxSize * 0.5f;
	}
}
