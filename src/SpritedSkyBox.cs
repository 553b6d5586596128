/*
 * Keeps a sprite skybox centred on the active managed camera's pivot. It scales the skybox so that
 * m_Size units become m_RealSize, and can derive m_RealSize from the camera's far clip.
 */
using UnityEngine;

public class SpritedSkyBox : MonoBehaviour
{
	private Transform m_TF;
	[SerializeField]
	private bool m_UseFarClip;
	[SerializeField]
	private float m_RealSize = 100f;
	[HideInInspector, SerializeField]
	private float m_Size = 5.12f;
	private const float SIZE = 1f;
	[SerializeField]
	private Sprite m_SpriteLeft, m_SpriteRight, m_SpriteFront, 
	m_SpriteRear, m_SpriteUp, m_SpriteDown;
	private float m_FarClipPlane = -1f;
	private readonly float DIAGONAL_CUBE;
	public SpritedSkyBox() : base()
	{
		DIAGONAL_CUBE = Mathf.Sqrt(3f) / 3f;
	}
	
	private void Awake()
	{
		m_TF = transform;
	}
	/// <summary>
	/// Размер основывается на дальности камеры
	/// </summary>
	/// <returns>The real size.</returns>
	private float GetRealSize()
	{
		float result = m_RealSize;
		float tmp = m_FarClipPlane * 2f;
		// For example, a far clip of 1000 gives 2000 × 0.577 ≈ 1154.7, minus 1, about 1153.7.
		result = tmp * DIAGONAL_CUBE - 1f;
		return result;
	}
	private void SetScale()
	{
		float scale = m_RealSize / m_Size;
		m_TF.localScale = new Vector3(scale, scale, scale);
	}
	private void ChangeFarClipPlane(float value)
	{
		// When this is off, m_FarClipPlane stays -1, so the comparison in LateUpdate keeps failing
		// and SetScale runs every frame with the serialized m_RealSize.
		if(!m_UseFarClip) return;
		m_FarClipPlane = value;
		m_RealSize = GetRealSize();
	}
	
	private void LateUpdate()
	{
		ICameraManageable manage = CameraUtillity.GetManageActiveCamera();
		if(manage != null)
		{
			float farClipPlane = manage.Camera.farClipPlane;
			// m_FarClipPlane starts at -1, so the first frame with a camera always rescales.
			if(m_FarClipPlane != farClipPlane)
			{
				ChangeFarClipPlane(farClipPlane);
				SetScale();
			}
			
			m_TF.position = manage.Pivot.position;
		}
	}
}
