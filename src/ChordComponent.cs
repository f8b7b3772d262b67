/*
 * Connects a Unity game to an Android Java component for local multiplayer. It registers itself
 * through pluginSystemMainClass, forwards calls to static Java methods, and gets
 * semicolon-separated messages and node events back through its public receiver methods. Static
 * fields hold the single active instance, the local and opponent node names, the joined channel
 * and a GameState that moves from NotReadyToGame through ReadyToGame and WaitInviteAnswer to
 * InGame. InicializePLuginComponent must succeed, and then EnableChordSystem must return true,
 * before the static calls do anything. Game code learns of a game start, incoming messages and
 * reinitialization through the three delegates passed to EnableChordSystem.
 */
using UnityEngine;
using System;
using System.Text;
using System.Xml.Serialization;
public class ChordComponent : BaseComponentClass {
	
	//Android variables
	public static int PLUGIN_VERSION_CODE = 1;
	/// <summary>
	/// Set by InicializePLuginComponent. The static methods other than EnableChordSystem
	/// dereference it only after isSystemStarted is true, and EnableChordSystem sets that only when
	/// instance is non-null.
	/// </summary>
	public static ChordComponent instance;
	public AndroidJavaClass componentClass;
	
	/// <summary>
	/// Holds the result of the last plugin_enableChordSystem call. It gates the ready, invite and
	/// start-game receivers and every static join, send and ready method.
	/// </summary>
	public static bool isSystemStarted = false;
	public static string connectedChannelName = string.Empty;
	public static string playerNode = string.Empty;
	/// <summary>
	/// Set when a ready node is accepted or an invite is joined. It is the target of
	/// SendMessageToOpponent and is matched against OnNodeLeave events.
	/// </summary>
	public static string opponentNode = string.Empty;
	
	public enum GameState {NotInitialized, NotReadyToGame, ReadyToGame, WaitInviteAnswer, InGame};
	
	public delegate void MessageReceiverDelegate(string message);
	public delegate void StartGameDelegate();
	
	public static ChordComponent.StartGameDelegate startGameDelegate;
	public static ChordComponent.MessageReceiverDelegate messageReceiverDelegate;
	
	public static ChordComponent.StartGameDelegate onChordReinitializeDelegate = null;
	public static GameState currentMultiplayerState;
	
	public override bool InicializePLuginComponent()
	{
		
		instance = this;
		isPluginInicialized = false;
		if(UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			// Passes the game object name and "ChordReceiver" so the Java side can send messages
			// back to ChordReceiver. On non-Android platforms the flag stays false, so every later
			// call is skipped.
			isPluginInicialized = pluginSystemMainClass.CallStatic <bool> ("plugin_inicializeComponent", 
 			                                                               "com.dortador.pluginsystem.chordcomponent.ChordComponentClass",
 			                                                               gameObject.name,
 			                                                               "ChordReceiver",
 			                                                               PLUGIN_VERSION_CODE
 			                                                               );	
			if(isPluginInicialized)
			{
				// Init UnityPluginClass
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.chordcomponent.ChordComponentClass");
				currentMultiplayerState = GameState.NotReadyToGame;
			}
		}	
		
		return isPluginInicialized;
	}	
	
	public bool IsPluginInicialized()
	{
		return isPluginInicialized;
	}
	
	public static bool EnableChordSystem(ChordComponent.StartGameDelegate newDelegate, ChordComponent.MessageReceiverDelegate newMessageDelegate, ChordComponent.StartGameDelegate newOnChordReinitializeDelegate)
	{
		bool isResult = false;
		// Cleared first so that a failed call leaves the system stopped even if an earlier call
		// had started it.
		isSystemStarted = false;
		if(instance != null)
		{
			if(instance.IsPluginInicialized())
			{
				if(UnityEngine.Application.platform == RuntimePlatform.Android)
				{
					// The delegates are stored only when the plugin is initialized on Android;
					// otherwise the old delegates are kept.
					startGameDelegate = newDelegate;
					messageReceiverDelegate = newMessageDelegate;
					onChordReinitializeDelegate = newOnChordReinitializeDelegate;
					Debug.Log("delegats setted");
					isResult = instance.componentClass.CallStatic <bool> ("plugin_enableChordSystem");
					isSystemStarted = isResult;
				}
			}
		}
		return isResult;
	}
	
	public void ChordReceiver(string messageFromJava) 
	{
		if(PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log(messageFromJava);
		}
		
		// The first field names the event and any later fields are its arguments. For example,
		// "OnNodeLeave;nodeA" splits into ["OnNodeLeave", "nodeA"].
		string[] fieldSeparator = {";"};
		string[] gameFields = messageFromJava.Split(fieldSeparator,StringSplitOptions.None);
		if(gameFields.Length > 0)
		{
			if ((gameFields[0] ==  "NodeName"))
			{
				// A NodeName message must carry the local node name as its second field.
				playerNode = gameFields[1];
				
				if(PluginParameters.pluginParameters.isDebugBuild)
				{
					Debug.Log("Node name "+playerNode);
				}
			}
			//Node leave
        	else if ((gameFields[0] == "OnNodeLeave"))
			{
				if(PluginParameters.pluginParameters.isDebugBuild)
				{
					Debug.Log( "On leave chord node " + gameFields[1]);
				}
				
				if(messageReceiverDelegate != null)
				{
					// Only the current opponent leaving during InGame is reported, as the fixed
					// string "OpponentLeave" through the message delegate. Any other node leaving
					// is ignored.
					if(currentMultiplayerState == GameState.InGame)
					{
						if(opponentNode == gameFields[1])
						{
							messageReceiverDelegate("OpponentLeave");
						}
					}
				}
			}
			//REINITIALIZE Event
			else if ((gameFields[0] ==  "ReInitialize"))
			{
				// Re-enables only while the system is stopped and a reinit delegate exists. It
				// reuses the stored delegates, so EnableChordSystem simply writes the same values
				// back.
				if((!isSystemStarted)&&(onChordReinitializeDelegate!=null))
				{
					bool isReinit = ChordComponent.EnableChordSystem(startGameDelegate, messageReceiverDelegate, onChordReinitializeDelegate);
					if(isReinit)
					{
						if(onChordReinitializeDelegate != null)
						{
							onChordReinitializeDelegate();
						}
					}
				}
			}
			else
			{	
				// Any other event is forwarded whole, with its event name and separators, to the
				// message delegate.
				if(messageReceiverDelegate != null)
				{
					messageReceiverDelegate(messageFromJava);
				}
			}
		}
	}
	
	//Service call this method after node is ready
	//nodeName.isReady = true
	public void ReadyStatusReceiver(string nodeName) 
	{
		//InvitePlayer
		if(isSystemStarted)
		{
			// A ready node is accepted only while this side is ReadyToGame. The state moves to
			// WaitInviteAnswer, which is the state StartGameReceiver and the tie-break in
			// InviteReceiver expect.
			if(currentMultiplayerState == GameState.ReadyToGame){
				currentMultiplayerState = GameState.WaitInviteAnswer;
				opponentNode = nodeName;
				if(instance.IsPluginInicialized())
				{
					if(UnityEngine.Application.platform == RuntimePlatform.Android)
					{
						instance.componentClass.CallStatic("plugin_acceptInvite", opponentNode);
					}
				}
			}
			else
			{
				if(PluginParameters.pluginParameters.isDebugBuild)
				{
					Debug.Log("Received ready status from "+nodeName+" but game denied");
				}
			}
		}
	}
	
	//Service call this method after node send "INVITE"
	//JoinChannel channel = myNodeName + nodeName
	public void InviteReceiver(string nodeName) 
	{
		if(isSystemStarted)
		{
			
			//FIX GAME CRASH
			if((currentMultiplayerState == GameState.ReadyToGame)||((currentMultiplayerState == GameState.WaitInviteAnswer)&&(opponentNode == nodeName)&&playerNode.CompareTo(nodeName)>0))
			{
				// Runs when this side is ReadyToGame, or when both sides are inviting each other
				// at once. In that second case only the side whose name sorts after the inviter's
				// goes on. For example, on node "B" inviting node "A", "B".CompareTo("A") > 0, so
				// B joins channel "BA" while A does not. The channel name is always playerNode
				// followed by nodeName.
				if(ChordComponent.JoinToChannel(playerNode+nodeName))
				{
					opponentNode = nodeName;
					currentMultiplayerState = GameState.InGame;
					// opponentNode now equals nodeName, so this is the same name that was just
					// joined.
					connectedChannelName = playerNode + opponentNode;
					if(PluginParameters.pluginParameters.isDebugBuild)
					{
						Debug.Log("Create game channel "+connectedChannelName+" and sending invite");
					}
					if(instance.IsPluginInicialized())
					{
						if(UnityEngine.Application.platform == RuntimePlatform.Android)
						{	
							// Sends the opponent node together with the channel name so that side
							// can be told which channel to join.
							instance.componentClass.CallStatic("plugin_startGame", nodeName,connectedChannelName);
						}
					}
					
					if(startGameDelegate!= null)
					{
						startGameDelegate();
					}
				}
			}
		}
		
	}
	
	public void StartGameReceiver(string gameChannelName) 
	{
		//JoinChannel channel name game Channel and start game
		if(isSystemStarted)
		{
			// Acts only while waiting for an answer, meaning after this side accepted a ready
			// node.
			if(currentMultiplayerState == GameState.WaitInviteAnswer)
			{
				if(ChordComponent.JoinToChannel(gameChannelName))
				{
					connectedChannelName = gameChannelName;
					currentMultiplayerState = GameState.InGame;
					if(PluginParameters.pluginParameters.isDebugBuild)
					{
						Debug.Log("Connected to game channel "+gameChannelName+" can start game");
					}
					if(startGameDelegate != null)
					{
						startGameDelegate();
					}
				}
			}
		}
		
	}
	
	public static void GetNodeList()
	{
		if(isSystemStarted)
		{
			if(instance.IsPluginInicialized())
			{
				if(UnityEngine.Application.platform == RuntimePlatform.Android)
				{	
					instance.componentClass.CallStatic("getJoinedNodeList");
				}
			}
		}
	}
	
	public static bool JoinToChannel(string channelName)
	{
		bool isResult = false;
		if(isSystemStarted)
		{	
			if(instance.IsPluginInicialized())
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					// Returns false when the system is stopped, the plugin is uninitialized or the
					// platform is not Android.
					isResult = instance.componentClass.CallStatic <bool> ("plugin_joinToChannel", channelName);
				}
				else
				{
					isResult = false;
				}
			}
			else
			{
				isResult = false;
			}
		}
		return isResult;
	}
	
	public static void SendMessageToAll(string message, bool isNeedSendOverPublicChannel)
	{
		if(isSystemStarted)
		{
			// Passes string.Empty as the node name, which SendMessageToNode hands to Java
			// unchanged.
			SendMessageToNode(string.Empty,message,isNeedSendOverPublicChannel);
		}
	}
	
	public static void SendMessageToOpponent(string message, bool isNeedSendOverPublicChannel)
	{
		if(isSystemStarted)
		{
			SendMessageToNode(opponentNode, message, isNeedSendOverPublicChannel);
		}
	}
		
	public static void SendMessageToNode(string nodeName, string message, bool isNeedSendOverPublicChannel)
	{
		if(isSystemStarted)
		{
			if(instance.IsPluginInicialized())
			{
				if(Application.platform == RuntimePlatform.Android)
				{
					Debug.Log("Try send data to "+nodeName);
					if(!isNeedSendOverPublicChannel)
					{
						// The message goes as UTF-8 bytes. The flag picks between the game-channel
						// send method and the public-channel send method.
						instance.componentClass.CallStatic("plugin_sendData", nodeName,StrToByteArray(message));
					}
					else
					{
						instance.componentClass.CallStatic("plugin_sendDataOverPublicChannel", nodeName,StrToByteArray(message));
					}
				}
			}
		}
	}
	
	public static byte[] StrToByteArray(string str)
    {
        System.Text.UTF8Encoding oEncoding = new System.Text.UTF8Encoding();
        // UTF8Encoding.GetBytes writes no byte-order mark. A null string throws
        // ArgumentNullException.
        return oEncoding.GetBytes(str);
    }
	
	public string ByteArrayToStr(byte[] dBytes)
    {
        System.Text.UTF8Encoding oEncoding = new System.Text.UTF8Encoding();
        return oEncoding.GetString(dBytes);
    }
	
	public static void ReadyToGame(bool newReadyStatus)
	{
		if(isSystemStarted)
		{
			if(instance.IsPluginInicialized())
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					// Passing true always sets ReadyToGame and notifies Java, even if a game is in
					// progress. Passing false only drops back from ReadyToGame, leaves any other
					// state unchanged and makes no Java call.
					if(newReadyStatus)
					{
						currentMultiplayerState = GameState.ReadyToGame; 
						instance.componentClass.CallStatic("plugin_changeStatusToReady");
					}
					else
					{
						if(currentMultiplayerState == GameState.ReadyToGame)
						{
							currentMultiplayerState = GameState.NotReadyToGame;
						}
					}
				}
			}
		}
	}
	
	void OnApplicationQuit()
	{
		if(isSystemStarted)
		{
			if(instance.IsPluginInicialized())
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					if(currentMultiplayerState == GameState.InGame)
					{
						// The opponent receives "OpponentLeave" over the game channel before the
						// Java component is released.
						SendMessageToOpponent("OpponentLeave",false);
					}
					instance.componentClass.CallStatic("plugin_releaseChord");
				}
			}
		}
	}
	
	void Awake()
	{
	}
}
