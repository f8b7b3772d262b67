/*
 * Chooses a QualityLevels value once in Awake from platform, device model identifier, shadow
 * support and memory size, and keeps it in a static field. GetShaderQualityLevel can lower that
 * level for specific iOS models, while the effects, water and lava getters return fixed levels
 * regardless of the device.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour {
	
	public static QualityLevels currentQualityLevel = QualityLevels.Low;

	public enum QualityLevels {
		Low = 0,
		Middle = 1,
		High = 2
	};

	/// <summary>
	/// Only iOS, Android and the WP8 player get device checks; any other platform, the editor
	/// included, gets High.
	/// </summary>
	void Awake() {
		string dev = SystemInfo.deviceModel;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (dev == "iPod1,1"
			    || dev == "iPod2,1"
			    || dev == "iPhone1,1"
			    || dev == "iPhone1,2"
			    || dev == "iPhone2,1"
			    || dev == "iPad1,1") {
				currentQualityLevel = QualityLevels.Low;
			} else if (dev == "iPod4,1"
			           || dev == "iPod5,1"
			           || dev == "iPad2,1"
			           || dev == "iPad2,5"
			           || dev == "iPhone3,1") {
				currentQualityLevel = QualityLevels.Middle;
			} else {
				currentQualityLevel = QualityLevels.High;
			}
		}
		
		else if (Application.platform == RuntimePlatform.Android) {			
			if (dev == "Amazon KFJWI") {
				currentQualityLevel = QualityLevels.Low;
			} else if (SystemInfo.supportsShadows == false) {
				// systemMemorySize is in megabytes and the test is strictly greater, so a 512 MB
				// device stays Low, while 1024 MB gives Middle without shadow support.
				if (SystemInfo.systemMemorySize > 512 )
					currentQualityLevel = QualityLevels.Middle;
				else
					currentQualityLevel = QualityLevels.Low;
			} else {
				if (SystemInfo.systemMemorySize > 512 )
					currentQualityLevel = QualityLevels.High;
				else
					currentQualityLevel = QualityLevels.Low;
			}
		}
		
		else if (Application.platform == RuntimePlatform.WP8Player) {
			if (SystemInfo.supportsShadows == true && Application.platform != RuntimePlatform.WSAPlayerARM) {
				currentQualityLevel = QualityLevels.High;
			} else {
				if (BaseFunctions.IsLowRAMDevice() == false) {
					currentQualityLevel = QualityLevels.Middle;
				} else {
					currentQualityLevel = QualityLevels.Low;
				}
			}
		} else {
			currentQualityLevel = QualityLevels.High;
		}
		
		
	}
	
	public static QualityLevels GetGlobalVisualEffectsQuality() {
		QualityLevels qLevel;
		qLevel = QualityLevels.High;
		
		return qLevel;
	}

	public static QualityLevels GetWaterQuality() {
		return QualityLevels.Middle;
	}
	
	public static QualityLevels GetLavaQuality() {
		return QualityLevels.Middle;
	}

	/// <summary>
	/// Computed on each call rather than cached; three iPad3 model identifiers are forced to Low,
	/// and every other device gets the level chosen in Awake.
	/// </summary>
	public static QualityLevels GetShaderQualityLevel() {
		QualityLevels returnValue;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			string dev = SystemInfo.deviceModel;
			if (dev == "iPad3,1" || dev == "iPad3,2" || dev == "iPad3,3") {
				returnValue = QualityLevels.Low;
			} else  {
				returnValue = currentQualityLevel;
			}
		} else  {
			returnValue = currentQualityLevel;
		}
		return returnValue;
	}
	
}
