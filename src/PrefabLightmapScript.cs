/*
 * Records, with FillData, each lit mesh renderer's lightmap index and scale-offset into a
 * serialized array, and writes them back onto the same renderers in Start.
 */
using UnityEngine;

/* Скрипт лайтмапа слота в колесе */
public class PrefabLightmapScript : MonoBehaviour 
{
	/* Стриктура данных */
	[System.Serializable]
	private struct RendererInfo
	{
		public Renderer renderer;
		public int lightmapIndex;
		public Vector4 lightmapOffsetScale;
	}

	/* Массив данных */
	[SerializeField]
	private RendererInfo[] m_RendererInfo;

	/* Метод заполнения данных */
	public void FillData()
	{
		// Without includeInactive, renderers on inactive children are not recorded.
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		System.Collections.Generic.List<RendererInfo> infoList = new System.Collections.Generic.List<RendererInfo>();

		for (int i = 0; i < renderers.Length; i++)
		{
			// Renderers with index -1 have no lightmap and are skipped.
			if (renderers[i].lightmapIndex != -1)
			{
				RendererInfo info = new RendererInfo();
				info.renderer = renderers[i];
				info.lightmapIndex = renderers[i].lightmapIndex;
				info.lightmapOffsetScale = renderers[i].lightmapScaleOffset;
				infoList.Add(info);
			}
		}

		// The array is sized to the matches exactly and is empty when none were found.
		m_RendererInfo = new RendererInfo[infoList.Count];
		infoList.CopyTo(m_RendererInfo);
	}

	/* Старт скрипта */
	private void Start()
	{
		// Null only when FillData has never filled the array; then Start changes nothing.
		if (m_RendererInfo != null) 
		{
			for (int i = 0; i < m_RendererInfo.Length; i++)
			{
				m_RendererInfo[i].renderer.lightmapIndex = m_RendererInfo[i].lightmapIndex;
				m_RendererInfo[i].renderer.lightmapScaleOffset = m_RendererInfo[i].lightmapOffsetScale;
			}
		}
	}
}
