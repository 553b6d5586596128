// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by the builders the host registered.
using System;
using StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		private readonly int m_Handle;

		internal Scene(int handle) { m_Handle = handle; }

		public int buildIndex { get { return m_Handle; } }
		public string name { get { return Engine.SceneName(m_Handle); } }
		public bool IsValid() { return m_Handle >= 0; }
		/// <summary>
		/// Only the active scene counts as loaded in this stub; in Unity a scene that is loaded but
		/// not active also reports true.
		/// </summary>
		public bool isLoaded { get { return m_Handle == SceneManager.s_ActiveHandle; } }
	}

	public static class SceneManager
	{
		internal static int s_ActiveHandle = -1;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(s_ActiveHandle); }

		public static void LoadScene(int sceneBuildIndex) { Engine.RequestSceneLoad(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { Engine.RequestSceneLoad(Engine.SceneIndex(sceneName)); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestSceneLoad(sceneBuildIndex, true); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestSceneLoad(Engine.SceneIndex(sceneName), true); }

		internal static void SetActive(int index)
		{
			s_ActiveHandle = index;
			Time.MarkLevelLoad();
		}

		internal static void RaiseLoaded(int index)
		{
			if (sceneLoaded != null) sceneLoaded(new Scene(index), LoadSceneMode.Single);
		}

		internal static void ResetScenes()
		{
			s_ActiveHandle = -1;
			sceneLoaded = null;
		}
	}
}
