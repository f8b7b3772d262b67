/*
 * Loads lightmap data for this object on Start, at a quality chosen per platform. On iOS, a listed
 * set of device model strings gets Low and every other model gets High; on other platforms the
 * low-RAM flag decides.
 */
using UnityEngine;
using UnityEngine.UI;

/* Скрипт загрузки лайтмапов */
public class MapWheelLightmapLoader : MonoBehaviour
{
	private void Start()
	{
		MapLightmapSaver.LoadLigtmapData(gameObject, GetLighmapQuality());
	}

	public static MapLightmapSaver.LightmapQuality GetLighmapQuality()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string model = SystemInfo.deviceModel;
			if (model == "iPod1,1" || model == "iPod2,1" || model == "iPhone1,1" || model == "iPhone1,2" || model == "iPhone2,1"
				|| model == "iPad1,1" || model == "iPod4,1" || model == "iPod5,1" || model == "iPhone3,1" || model == "iPad2,1" || model == "iPad2,5")
			{
				return MapLightmapSaver.LightmapQuality.Low;
			}
			return MapLightmapSaver.LightmapQuality.High;
		}
		return BundleManager.isLowRamDevice ? MapLightmapSaver.LightmapQuality.Low : MapLightmapSaver.LightmapQuality.High;
	}
}
