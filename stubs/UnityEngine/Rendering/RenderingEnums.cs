// Stand-in for the Unity engine (UnityEngine.Rendering enums): own code written from the game's callers.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

	public enum OpaqueSortMode { Default = 0, FrontToBack = 1, NoDistanceSort = 2 }

	public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Vulkan = 21 }
}
