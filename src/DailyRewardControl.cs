/*
 * Holds the daily reward catalog and the claim flow as static state. LoadAllCatalog fills three
 * parallel arrays from a decoded list of dictionaries. Show opens the reward dialog only when
 * rewards are enabled, the player's day count is positive, current_day is set and the main guide
 * has ended. TakeReward asks the server to apply the reward, applies the gold, crystal and lives
 * changes it returns, and schedules a local push for the next reward. After a successful claim it
 * resets current_day to -1, which keeps Show closed until the value is set again.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

using System.Collections.Generic;



public class DailyRewardControl
{
	public static bool is_daily_reward_ON = true;	// for dbg
	/// <summary>
	/// -1 means no reward is pending; Show and TakeReward both stop at -1, and analytics receives
	/// the value plus one.
	/// </summary>
	public static int current_day = -1;
	public static int[] reward_type = new int[0];
	public static int[] reward_amount = new int[0];
	public static int[] rewardPictureId = new int[0];


	public static bool LoadAllCatalog( object catalogData )
	{
		try{
			IList itemList = ( IList )catalogData;

			// Arrays are sized by entry count but written at the dn value, so day numbers must run
			// from 0 to count-1. An out-of-range dn, a missing picture_id or an unparsable value
			// throws, and the catch returns false with the arrays partly filled. Entries lacking
			// dn, rt or ra are skipped and keep zeros.
			reward_type = new int[ itemList.Count ];
			reward_amount = new int[ itemList.Count ];
			rewardPictureId = new int[itemList.Count];
			for ( int i=0; i < itemList.Count; i++ ){
				IDictionary itemData = itemList[i] as IDictionary;
				if ( itemData.Contains( "dn" )  &&  itemData.Contains( "rt" )  &&  itemData.Contains( "ra" ) ){
					int itemDatum = int.Parse( itemData[ "dn" ].ToString() );	// day_number

					reward_type[ itemDatum ] = int.Parse( itemData[ "rt" ].ToString() );
					reward_amount[ itemDatum ] = int.Parse( itemData[ "ra" ].ToString() );
					rewardPictureId[ itemDatum ] = int.Parse( itemData["picture_id"].ToString() );
				}
			}
		}
		catch( Exception e ){
			Debug.LogError( "DailyReward Catalog load error: " + e.Message );
			return false;
		}	

		return true;
	}


		public static bool Show( System.Action fin_delegate = null )
		{
				bool result = false;
				if ( is_daily_reward_ON  &&  PlayerData.preferences.day > 0  &&  current_day > -1  &&  GuideManager.IsMainGuideEnded() ){
						DisconnectDialogLayer.Close();
						WaitAsyncOperationLayer.HideIfExist();
						BaseLayer.Show<DailyRewardDialogLayer>();
						// The finish callback is stored on the dialog class after the layer is
						// shown, and null is passed through as is.
						DailyRewardDialogLayer.on_finish = fin_delegate;
						result = true;
				}

				return result;
		}


	public static void TakeReward()
	{
		if ( current_day < 0 )
			return;

		ServerOperations.CallUniversallCommand( "apply_daily_reward",
												new string[]{},
												new string[]{},
												delegate( string serverResponse ){
		IDictionary responseData = ( IDictionary )MiniJSON_dortador.jsonDecode( serverResponse );
		if ( responseData.Contains( "result" )  &&  ( string )responseData[ "result" ] == "Success" ){	// success?

			CustomAnalytics.TakeDailyReward(current_day + 1);
			if ( responseData.Contains( "gold_change" )){
				int gold_change = ( int )( double )responseData[ "gold_change" ];

				PlayerData.preferences.SetGoldWithAnimation(gold_change);
			}

			if ( responseData.Contains( "crystal_change" )){
				int crystal_change = ( int )( double )responseData[ "crystal_change" ];

				PlayerData.preferences.SetCrystalWithAnimation(crystal_change);
			}

			if ( responseData.Contains( "live_change" ) )
				PlayerData.preferences.ParseLiveData( ( IDictionary )responseData[ "live_change" ] );

			if (responseData.Contains("seconds_to_next"))
			{
				int secondsToNextReward = (int)(double)((IDictionary)responseData)["seconds_to_next"];
				DateTime nextRewardTime = DateTime.Now + TimeSpan.FromSeconds(secondsToNextReward);
				// Keeps the push out of night hours: a time at or after 21:00 moves to 09:02 the
				// next day, and a time before 09:00 moves to 09:02 the same day. Example: at 20:00
				// with 7200 seconds the push would land at 22:00, so it waits until 09:02, which
				// is 46920 seconds.
				if (nextRewardTime.Hour >= 21)
				{
					secondsToNextReward = (int)(nextRewardTime.AddDays(1).Date + new TimeSpan(9, 2, 0) - DateTime.Now).TotalSeconds;
				}
				else if(nextRewardTime.Hour < 9)
				{
					secondsToNextReward = (int)(nextRewardTime.Date + new TimeSpan(9, 2, 0) - DateTime.Now).TotalSeconds;
				}

				ParsePushNotifications.SendLocalPush(Localizations.GetString(LocalizationEnum.Notification17, 0), 207, secondsToNextReward);
			}

					
			// Only reached when the server answers Success; on any other response current_day
			// keeps its value.
			current_day = -1;	
		}
		});
	}
}
