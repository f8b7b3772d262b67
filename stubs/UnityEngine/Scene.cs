// Part of the plain stand-in for the Unity engine: scenes, analytics and social platform hooks that log and complete at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal string m_Name;
		internal int m_BuildIndex;

		public string name
		{
			get { return m_Name; }
		}

		public int buildIndex
		{
			get { return m_BuildIndex; }
		}

		public bool isLoaded
		{
			get { return true; }
		}

		/// <summary>
		/// Always true here, even for a default Scene, which Unity reports as invalid.
		/// </summary>
		public bool IsValid()
		{
			return true;
		}
	}

	public static class SceneManager
	{
		static Scene s_Active = new Scene { m_Name = "Main", m_BuildIndex = 0 };

		public static int sceneCount
		{
			get { return 1; }
		}

		public static int sceneCountInBuildSettings
		{
			get { return 1; }
		}

		public static Scene GetActiveScene()
		{
			return s_Active;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		/// <summary>
		/// Switches the active scene at once and loads nothing, whereas Unity completes the load in
		/// the next frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("SceneManager.LoadScene: " + sceneName);
			s_Active = new Scene { m_Name = sceneName, m_BuildIndex = 0 };
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadScene(sceneBuildIndex, LoadSceneMode.Single);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			Debug.Log("SceneManager.LoadScene: " + sceneBuildIndex);
			s_Active = new Scene { m_Name = s_Active.m_Name, m_BuildIndex = sceneBuildIndex };
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			LoadScene(sceneName);
			return new AsyncOperation();
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			return new AsyncOperation();
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			LoadScene(sceneBuildIndex);
			return new AsyncOperation();
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform
	}

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName)
		{
			Debug.Log("Analytics.CustomEvent: " + customEventName);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> parts = new List<string>();
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> kv in eventData)
				{
					parts.Add(kv.Key + "=" + kv.Value);
				}
			}
			Debug.Log("Analytics.CustomEvent: " + customEventName + " {" + string.Join(", ", parts) + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
		{
			return Transaction(productId, amount, currency, null, null);
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Debug.Log("Analytics.Transaction: " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}
