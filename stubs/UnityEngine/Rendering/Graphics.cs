// Stand-in for the Unity engine (UnityEngine.Graphics, Gizmos, SystemInfo): own code written from the game's callers.
// Nothing is drawn: blits and gizmos are accepted and dropped.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }

		/// <summary>What the player's device would report: OpenGL ES 3 on Android, Metal on iOS, OpenGL core elsewhere.</summary>
		public static GraphicsDeviceType graphicsDeviceType
		{
			get
			{
				switch (Application.platform)
				{
					case RuntimePlatform.Android: return GraphicsDeviceType.OpenGLES3;
					case RuntimePlatform.IPhonePlayer: return GraphicsDeviceType.Metal;
					default: return GraphicsDeviceType.OpenGLCore;
				}
			}
		}
	}
}
