/*
 * Blurs a camera's rendered image by copying the frame into a smaller temporary texture, passing
 * it through BlurMaterial once per iteration, then copying it to the output. Static helpers add,
 * toggle or destroy the component on a camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlurEffect : MonoBehaviour
{
	public Material BlurMaterial;
	[Range(0f, 10f)]
	public int Iterations;
	[Range(0f, 4f)]
	public int DownRes;
	void OnRenderImage(RenderTexture src, RenderTexture dst) {
		// Each step of DownRes halves each side, so DownRes 3 turns a 1920 by 1080 source into 240
		// by 135.
		int width = src.width >> DownRes;
		int height = src.height >> DownRes;
		
		var buffer = RenderTexture.GetTemporary(width, height);
		Graphics.Blit(src, buffer);
		
		for (int i = 0; i < Iterations; i++) {
			var target = RenderTexture.GetTemporary(width, height);
			Graphics.Blit(buffer, target, BlurMaterial);
			// Each pass reads the previous texture and writes a new one, so the old texture is
			// released only after it has been read.
			RenderTexture.ReleaseTemporary(buffer);
			buffer = target;
		}
		
		Graphics.Blit(buffer, dst);
		RenderTexture.ReleaseTemporary(buffer);
	}
	/// <summary>
	/// Удаляет эффект с камеры (при наличии)
	/// </summary>
	public static void RemoveEffect(Camera cam)
	{
		BlurEffect comp = cam.GetComponent<BlurEffect>();
		if(comp != null)
			Destroy(comp);
	}
	/// <summary>
	/// Включает/Выключает эффект. Если эффекта нет, то он будет добавлен
	/// </summary>
	public static void EnableEffect(Camera cam, bool state)
	{
		if(cam == null) return;
		BlurEffect comp = cam.GetComponent<BlurEffect>();
		if(comp == null)
		{
			comp = cam.gameObject.AddComponent<BlurEffect>();
			comp.DownRes = 3;
		}
		comp.enabled = state;
	}
}
