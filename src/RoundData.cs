/*
 * Records, for one round, a progress value and the option chosen at each threshold, along with a
 * separate copy of every option offered. TurnDump holds one string map for each of two players.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoundData
{
	public List<ChooseData> choosedThreshold;
	public float progressPercent;
	
	public RoundData()
	{
		choosedThreshold = new List<ChooseData>();
	}
	
	/// <summary>
	/// Copies each variant array element by element, so later changes to the caller's arrays don't
	/// alter the record. choosedIndex isn't checked here; GetVariant throws later if it falls
	/// outside the copied list.
	/// </summary>
	public void AddChooseData(ThresholdType thresholdType, int choosedIndex, List<int[]> availableVariants)
	{
		int dataIndex = choosedThreshold.Count;
		choosedThreshold.Add(new ChooseData());
		choosedThreshold[dataIndex].threshold = thresholdType;
		choosedThreshold[dataIndex].choosedIndex = choosedIndex;
		choosedThreshold[dataIndex].availableVariants = new List<int[]>();
		
		for(int i = 0; i < availableVariants.Count; i++)
		{
			int choosedThresholdIndex = choosedThreshold[dataIndex].availableVariants.Count;
			choosedThreshold[dataIndex].availableVariants.Add(new int[availableVariants[i].Length]);
			for(int j = 0; j < availableVariants[i].Length; j++)
			{
				choosedThreshold[dataIndex].availableVariants[choosedThresholdIndex][j] = availableVariants[i][j];
			}
		}
	}
}

public class ChooseData
{
	public ThresholdType threshold;
	public int choosedIndex;
	public List<int[]> availableVariants;
	
	public virtual int[] GetVariant()
	{
		return availableVariants[choosedIndex];
	}
	
	public virtual int GetVariantsCount()
	{
		return availableVariants.Count;
	}
}

public class TurnDump
{
	public Dictionary<string, string>[] players;

	public TurnDump()
	{
		// Fixed at two entries, both created empty.
		players = new Dictionary<string, string>[2];
		players[0] = new Dictionary<string, string>();
		players[1] = new Dictionary<string, string>();
	}
}
