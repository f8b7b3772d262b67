/*
 * Fills a fixed set of rows with map conditions: description, complete or not-complete icon,
 * progress bar and find button. Progress that grew since it was last shown is animated once, and
 * the shown amount is saved afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConditionsBlockComponent : MonoBehaviour 
{
	public ProgressBar[]				questProgressBars;
	public Text[] 						questDescriptions;
	public GameObject[]					questCompleteImages;
	public GameObject[]					questNotCompleteImages;
	public RectTransform[]				questParentTransforms;
	public GameObject[]					findButtons;

	public void UpdateConditionsListText(Dictionary<string, MapCatalog.Condition> conditions, bool isAllQuestsComplete)
	{
		if (conditions != null && conditions.Count != 0)
		{
			// Keys are copied into an array so row i can pair with a key by position.
			string[] keys = new string[conditions.Keys.Count];
			int z = 0;
			foreach (string key in conditions.Keys)
			{
				keys[z] 			= key;
				z++;
			}

			int i;
			// Every row is hidden first; only the rows used below are shown again.
			for (i = 0; i < questProgressBars.Length; i++)
			{
				questProgressBars[i].gameObject.SetActive(false);
				questProgressBars[i].effector_transform.gameObject.SetActive(false);
				questDescriptions[i].gameObject.SetActive(false);
				questCompleteImages[i].SetActive(false);
				questNotCompleteImages[i].SetActive(false);
				findButtons[i].SetActive(false);
			}

			for(i = 0; i < conditions.Count; i++)
			{
				// A single condition goes into the second row; otherwise rows follow the key
				// order. Row arrays therefore need at least conditions.Count entries, and two when
				// there is one condition.
				int j = conditions.Count < 2 ? i + 1 : i;
				questDescriptions[j].gameObject.SetActive(true);
				questCompleteImages[j].SetActive(true);
				questNotCompleteImages[j].SetActive(true);
				// Progress bars stay hidden once every quest is complete.
				if (!isAllQuestsComplete)
				{
					questProgressBars[j].gameObject.SetActive(true);
					questProgressBars[j].effector_transform.gameObject.SetActive(true);
				}

				string key 					= keys[i];
				questDescriptions[j].text 		= conditions[key].ConditionLocalizedDescription();
				
				if (conditions[key].IsSatisfied(key))
				{
					questCompleteImages[j].SetActive(true);
					questNotCompleteImages[j].SetActive(false);
					questDescriptions[j].color = new Color(0.2156863f, 0.6705883f, 0.2156863f);
				}
				else
				{
					questCompleteImages[j].SetActive(false);
					questNotCompleteImages[j].SetActive(true);
					questDescriptions[j].color = Color.red;
					// Conditions whose id starts with "Skill" never get a find button and never
					// animate progress.
					if (!conditions[key].id.StartsWith("Skill"))
					{
						findButtons[j].SetActive(true);
					}
				}

				float fillcount 		= conditions[key].GetFillCount();
				float needcount 		= conditions[key].GetNeedCount();
				if (!conditions[key].id.StartsWith("Skill"))
				{
					float animComplete = conditions[key].GetProgressAnimState();
					// E.g. stored state 2, fill 5 and need 10: the bar starts at 0.2 and animates
					// to 0.5 over 1.5 s with the label "5/10". Then 5 is saved, so the same gain
					// does not animate again.
					if (fillcount > animComplete)
					{
						questProgressBars[j].currentProgressValue = animComplete / needcount;
						questProgressBars[j].SetProgressValueWithAnimation(fillcount / needcount, 1.5f, fillcount + "/" + needcount, delegate {
							PlayerData.preferences.mapProgressAnimationState[conditions[key].id] = (int) fillcount;
							PlayerData.preferences.MapProgressAnimationStateSave();
						});
					}
					else
						questProgressBars[j].SetProgressValue(fillcount / needcount, fillcount + "/" + needcount);
				}
				else
				{
					questProgressBars[j].SetProgressValue(fillcount / needcount, fillcount + "/" + needcount);
				}
			}
		}
	}
}
