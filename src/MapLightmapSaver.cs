/*
 * Captures and restores baked lightmap assignments for renderers tagged by LightmapMarker
 * components. SaveLightmapData scans the scene for markers and fills lightmapData with each
 * marker's name plus its renderer's lightmap index and scale-offset. The static LoadLigtmapData
 * reads an XML TextAsset from Resources, chosen by quality, and deserializes it into the same
 * shape. It then copies index and scale-offset onto renderers under a target object whose marker
 * names match.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class MapLightmapSaver : MonoBehaviour
{
    public enum LightmapQuality
    {
        Low,
        High
    }

    public LightmapQuality lightmapQuality;

    [XmlRoot("MapLightmapSaver")]
    public class LighmapSerialize
    {
        [XmlElement]
        public List<RendererInfo> listForSerialize;

        public LighmapSerialize()
        {
            listForSerialize = new List<RendererInfo>();
        }
    }

    [System.Serializable]
    public class RendererInfo
    {
        [XmlElement]
        public string markerName;

        [XmlElement]
        public int lightmapIndex;

        [XmlElement]
        public Vector4 lightmapOffsetScale
        {
            get
            {
                return new Vector4(x, y, z, w);
            }
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
                w = value.w;
            }
        }

        [XmlElement]
        public float x;

        [XmlElement]
        public float y;

        [XmlElement]
        public float z;

        [XmlElement]
        public float w;
    }

    /// <summary>
    /// Reused across saves; SaveLightmapData clears and refills its list each time.
    /// </summary>
    public LighmapSerialize lightmapData = new LighmapSerialize();
    
    public void SaveLightmapData()
    {
        LightmapMarker[] markers = FindObjectsOfType<LightmapMarker>();

        // Cleared first so repeated saves replace entries instead of appending; duplicate marker
        // names still yield separate entries.
        lightmapData.listForSerialize.Clear();
        for(int q = 0; q < markers.Length; ++q)
        {
            // Each marker must share its object with a Renderer, since the result is used without
            // a null check.
            Renderer rendererToSave = (Renderer)markers[q].GetComponent<Renderer>();

            RendererInfo info = new RendererInfo();
            info.markerName = markers[q].lighmapMarker;
            info.lightmapIndex = rendererToSave.lightmapIndex;
            info.lightmapOffsetScale = rendererToSave.lightmapScaleOffset;
            lightmapData.listForSerialize.Add(info);
        }
    }

    public static void LoadLigtmapData(GameObject targetObject, LightmapQuality loadQuality)
    {
        XmlSerializer mySerializer = new XmlSerializer(typeof(LighmapSerialize));
        // The asset path ends with the enum name, so High loads PluginParams/MapLighmapData_High.
        TextAsset deserializedAsset = (TextAsset)Resources.Load("PluginParams/MapLighmapData_" + loadQuality.ToString(), typeof(TextAsset));

        Stream data = new MemoryStream(deserializedAsset.bytes);
        StreamReader reader = new StreamReader(data);
        LighmapSerialize loadedSmallerReflectionsList = (LighmapSerialize)(mySerializer.Deserialize(reader));  

        data.Dispose();

        // Passing true includes inactive children, so disabled objects also get their lightmap
        // data restored.
        LightmapMarker[] targetMarkers = targetObject.GetComponentsInChildren<LightmapMarker>(true);
        for(int k = 0; k < targetMarkers.Length; ++k)
        {
            for(int q = 0; q < loadedSmallerReflectionsList.listForSerialize.Count; ++q)
            {
                // The break makes the first matching entry win; markers with no matching name keep
                // their current lightmap settings.
                if(targetMarkers[k].lighmapMarker == loadedSmallerReflectionsList.listForSerialize[q].markerName)
                {
                    Renderer rendererToSave = (Renderer)targetMarkers[k].GetComponent<Renderer>();
                    rendererToSave.lightmapIndex = loadedSmallerReflectionsList.listForSerialize[q].lightmapIndex;
                    rendererToSave.lightmapScaleOffset = loadedSmallerReflectionsList.listForSerialize[q].lightmapOffsetScale;
                    break;
                }
            }
        }
    }
}
