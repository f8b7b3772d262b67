/*
 * Holds skill records deserialized from the SkillsData text asset, a SkillManager root with
 * repeated GameSkill elements, exposed through the static instance.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

[Serializable]
[XmlRoot("SkillManager")]
public class SkillsManager
{
	[XmlElement("GameSkill")]
	public SkillData[] gameSkills;

	public class SkillData
	{
		[XmlElement("SkillName")]
		public int skillName;

		[XmlElement("SkillDescription")]
		public int skillDescription;

		[XmlElement("SkillCost")]
		public int skillCost;

		[XmlElement("IsSkillOpened")]
		public bool isSkillOpened;
	}
	
	public static SkillsManager instance;

	public static void CreateSkillsAndSave ()
	{
		instance = new SkillsManager();
		// Allocates five slots; each element stays null until assigned.
		instance.gameSkills = new SkillData[5];
	}

	public static void LoadSkillsData ()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SkillsManager));

		// If the asset is missing, reading its bytes throws before instance is replaced; if
		// deserialization throws, instance stays the new empty manager; either way the error is
		// only logged.
		try
		{
			TextAsset skillsAsset= Resources.Load("SkillsData", typeof(TextAsset)) as TextAsset;
			Stream stream = new MemoryStream(skillsAsset.bytes);
			instance = new SkillsManager();
			instance = serializer.Deserialize(stream) as SkillsManager;
			stream.Dispose();
		}
		catch (Exception e)
		{
			Debug.LogError("Load skills error! "+e.ToString());
		}
	}
}
