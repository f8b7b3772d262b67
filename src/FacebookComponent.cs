/*
 * Wraps a Facebook component exposed by an Android Java plugin. Static methods start session,
 * user-data, friends and request-dialog calls on the Java class and store the caller's delegate in
 * a static field. FacebookMessageReceiver later matches the result string sent back from Java to
 * whichever delegate is pending. In the Windows and macOS editors, login and data requests succeed
 * at once with built-in sample JSON, so game code can run without a device. Parameters come from
 * an XML text resource at initialization. The feed, share and photo methods only store a delegate,
 * while the payment and permission methods report failure straight away.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class FacebookComponent : BaseComponentClass {
	/// <summary>
	/// Deserialized by XmlSerializer, which needs this public parameterless constructor. The
	/// defaults here are also used when the config resource cannot be read.
	/// </summary>
	public class FacebookParams
	{
		public bool is_useFBPurchase;
		public string ios_suffix;
		public FacebookParams()
		{
			is_useFBPurchase = false;
			ios_suffix = string.Empty;
		}
	}
		
	public static FacebookComponent instance;
	public AndroidJavaClass componentClass;
	
	//Android variables
	public static int ANDROID_PLUGIN_VERSION_CODE = 1;
	public static int IOS_PLUGIN_VERSION_CODE = 1;
	public static int WEB_PLUGIN_VERSION_CODE = 1;
	
	public static bool isLogin_finished = false;
	
	public static FacebookParams currentParameters = new FacebookParams();
	
	/// <summary>
	/// Records whether sorting was requested, so SortFriendsAlphabetically sorts only when the flag
	/// turns from false to true.
	/// </summary>
	public static bool is_sortFriendsAlphabetic = false;
	public static bool is_FBDialogShowed = false;
	
	/// <summary>
	/// The aliases share values. For example, ok == TransactionSuccess == Success, and fail ==
	/// TransactionFailure, so they compare equal.
	/// </summary>
	public enum TransactionResult {TransactionSuccess, TransactionFailure, ok = TransactionSuccess, fail = TransactionFailure, Success = TransactionSuccess}
	
	public delegate void TransactionResultDelegate(TransactionResult openingResult);
	public delegate void LocaleResultDelegate(string lstr);
	public delegate void RequestResultDelegate(TransactionResult openingResult, int friendCount);
	public delegate void IntentHandlerDelegate(Dictionary<string,string> intentStartParamters);
	
	/// <summary>
	/// Each of these pending delegates is set by the method that starts a request. The first six of
	/// the receiver's else-if chain are cleared after one message. notificationResultDelegate and
	/// intentProcessDelegate stay registered.
	/// </summary>
	public static TransactionResultDelegate sessionDelegate = null;
	public static TransactionResultDelegate getUserDataDelegate = null;
	public static LocaleResultDelegate getUserLocaleDelegate = null;
	public static TransactionResultDelegate getFriendsDataDelegate = null;
	public static TransactionResultDelegate feedDialogDelegate = null;
	public static TransactionResultDelegate postPhotoDelegate = null;
	public static TransactionResultDelegate requestDialogDelegate = null;
	public static TransactionResultDelegate notificationResultDelegate = null;
	public static IntentHandlerDelegate intentProcessDelegate = null;
	public static TransactionResultDelegate Login_delegate = null;

	public static RequestResultDelegate requestResultDialogDelegate = null;
	
	public override bool InicializePLuginComponent()
	{
		// A repeat call returns true early, without reassigning instance or reloading parameters.
		if(isPluginInicialized)
		{
			return true;
		}
		instance = this;
		isPluginInicialized = false;
		// Loaded before the platform check, so currentParameters is set on every platform.
		LoadComponentParameters();
		Debug.Log("Application.platform=" + Application.platform);
		if(UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				// Passes "FacebookMessageReceiver" as the method Java calls back with result
				// strings.
				isPluginInicialized = pluginSystemMainClass.CallStatic <bool> ("plugin_inicializeComponent", 
 				                                                               "com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass",
 				                                                               gameObject.name,
 				                                                               "FacebookMessageReceiver",
 				                                                               ANDROID_PLUGIN_VERSION_CODE
 				                                                               );	
				if(isPluginInicialized)
				{
					// Init UnityPluginClass
					componentClass = new AndroidJavaClass("com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass");
				}
			}
		}
		
		return isPluginInicialized;
	}
	
	void OnHideUnity(bool isGameShown){
		Debug.Log("Is game showing? " + isGameShown);
	}
	
	public void FacebookMessageReceiver(string messageFromJava) 
	{
		if(PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from FB component "+messageFromJava);
		}
		// Only the first non-null delegate in this chain is served per message: session, user
		// data, friends, feed, request, then request-result. It is cleared even when the message
		// matches none of its strings. For example, with a session pending, "UserDataReady" clears
		// sessionDelegate without calling it and leaves getUserDataDelegate waiting.
		if(sessionDelegate != null)
		{
			if(messageFromJava == "SessionOpenSuccess")
			{
				sessionDelegate(TransactionResult.TransactionSuccess);
			}
			else 
				if (messageFromJava == "SessionOpenFailure")
			{
				sessionDelegate(TransactionResult.TransactionFailure);
			}
			
			sessionDelegate = null;
		}
		else
			if(getUserDataDelegate != null)
		{
			if(messageFromJava == "UserDataReady")
			{
				// The JSON is pulled from Java and parsed by FacebookData.SetUserData. Its bool
				// return picks success or failure.
				if(FacebookData.SetUserData(GetTransactionJSONResult()))
				{
					getUserDataDelegate(TransactionResult.TransactionSuccess);
				}
				else
				{
					getUserDataDelegate(TransactionResult.TransactionFailure);
				}
			}
			else if(messageFromJava == "GetUserDataFailed")
			{
				getUserDataDelegate(TransactionResult.TransactionFailure);
			}
			getUserDataDelegate = null;
		}
		else
			if(getFriendsDataDelegate != null)
		{
			// Friends requests use the same result strings as user-data requests. The chain order
			// decides which pending delegate gets them.
			if(messageFromJava == "UserDataReady")
			{
				if(FacebookData.SetFriendsData(GetTransactionJSONResult()))
				{
					getFriendsDataDelegate(TransactionResult.TransactionSuccess);
				}
				else
				{
					getFriendsDataDelegate(TransactionResult.TransactionFailure);
				}
			}
			else if(messageFromJava == "GetUserDataFailed")
			{
				getFriendsDataDelegate(TransactionResult.TransactionFailure);
			}
			getFriendsDataDelegate = null;
		}
		else 
			if(feedDialogDelegate != null)
		{
			if(messageFromJava == "feedDialogSuccess")
			{
				feedDialogDelegate(TransactionResult.TransactionSuccess);
			}
			if(messageFromJava == "feedDialogCanceled")
			{
				feedDialogDelegate(TransactionResult.TransactionFailure);
			}
			feedDialogDelegate = null;
		}
		else 
			if(requestDialogDelegate != null)
		{
			if(messageFromJava == "requestDialogCanceled")
			{
				requestDialogDelegate(TransactionResult.TransactionFailure);
			}
			else if(messageFromJava == "requestSended")
			{
				requestDialogDelegate(TransactionResult.TransactionSuccess);
			}
			requestDialogDelegate = null;
		}
		else 
			if(requestResultDialogDelegate != null)
		{
			if(messageFromJava == "requestDialogCanceled")
			{
				requestResultDialogDelegate(TransactionResult.TransactionFailure, 0);
			}
			else if(messageFromJava == "requestSended")
			{
				// The success path always reports a count of 0.
				int selectedCount = 0;
				requestResultDialogDelegate(TransactionResult.TransactionSuccess, selectedCount);
			}
			requestResultDialogDelegate = null;
		}
		
		// The photo and notification delegates sit outside the chain, so one message can reach a
		// chained delegate and these as well.
		if(postPhotoDelegate != null)
		{
			if(messageFromJava == "postPhotoSuccess")
			{
				postPhotoDelegate(TransactionResult.TransactionSuccess);
			}
			if(messageFromJava == "postPhotoCancel")
			{
				postPhotoDelegate(TransactionResult.TransactionFailure);
			}
			postPhotoDelegate = null;
		}
		// This delegate is never cleared, so it fires for every "apprequest" result that arrives.
		if(notificationResultDelegate!=null)
		{
			if(messageFromJava == "apprequestNeedLogin")
			{
				notificationResultDelegate(TransactionResult.TransactionFailure);
			}
			else if(messageFromJava == "apprequestSuccess")
			{
				notificationResultDelegate(TransactionResult.TransactionSuccess);
			}
		}
	}
	
	public void IntentHandler(string intentDataInJsonFormat)
	{
		if(intentProcessDelegate != null)
		{
			// Java sends JSON, and FacebookData.GetIntentParameters turns it into the key/value
			// dictionary the delegate receives.
			intentProcessDelegate(FacebookData.GetIntentParameters(intentDataInJsonFormat));
		}
		
		if(PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("IntentHandler result " + intentDataInJsonFormat);
		}
	}
	
	void OnApplicationPause (bool newState) {  
		// The false value means the app has resumed. The only action taken is a debug log on iOS.
		if(!newState)
		{
			if(UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if(PluginParameters.pluginParameters.isDebugBuild)
				{
					Debug.Log("Try call facebook AD");
				}
			}
		}
	}
	
	public static bool SaveComponentParameters(bool is_useFBPurchase, string ios_suffix)
	{
		
		// Ignores its arguments and always reports success.
		return true;
	}
	
	public static bool LoadComponentParameters()
	{
		// Loading Parameters!
		XmlSerializer formatter = new XmlSerializer(typeof(FacebookParams));
		try{
		// If the resource is missing, the "as TextAsset" cast yields null and .bytes throws. The
		// catch then installs defaults, as it does for malformed XML. The method returns true
		// either way.
		Stream stream = new MemoryStream(( Resources.Load("PluginParams/FacebookConfig"  , typeof(TextAsset)) as TextAsset).bytes);
		StreamReader reader = new StreamReader(stream);
		currentParameters = formatter.Deserialize(reader) as FacebookParams;
		stream.Dispose();
		}catch(Exception)
		{
			currentParameters = new FacebookParams();
			Debug.Log("No parameters file "+Application.dataPath + "/Resources/PluginParams/FacebookConfig.xml");
		}
		return true;
	}
	
	public bool IsPluginInicialized()
	{
		return isPluginInicialized;
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Awake()
	{
	}
	
	public static void CheckIncomingNotification(TransactionResultDelegate checkNotificationResult = null)
	{
		// Only registers the delegate. Results come later as "apprequestNeedLogin" or
		// "apprequestSuccess" messages.
		if(instance.IsPluginInicialized())
		{
			notificationResultDelegate = checkNotificationResult;
		}
	}
	
	public static bool OpenSessionWithLogin(TransactionResultDelegate newDelegate = null, string[] permissions = null)
	{
		bool isResult = false;
		// A missing or uninitialized instance is reported through the delegate at once. On
		// platforms other than the editors and Android, the method returns false without calling
		// the delegate.
		if(instance == null || !instance.IsPluginInicialized())
		{
			if(newDelegate != null)
			{
				newDelegate(TransactionResult.TransactionFailure);
			}
		}
		else
		{
			if(UnityEngine.Application.platform == RuntimePlatform.OSXEditor ||
				UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
			{
				isResult = true;
				if(newDelegate != null)
				{
					newDelegate(TransactionResult.TransactionSuccess);
				}
			}
			else
			if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				// The delegate is stored only if Java accepted the request. Otherwise failure is
				// reported immediately, so the delegate is never left pending.
				isResult = instance.componentClass.CallStatic <bool> ("plugin_openFacebookSession");
				if(isResult)
				{
					sessionDelegate = newDelegate;
				}
				else
				{
					if(newDelegate != null)
					{
						newDelegate(TransactionResult.TransactionFailure);
					}
				}
			}
		}
		return isResult;
	}
	
	public static bool OpenSessionHided(TransactionResultDelegate newDelegate = null)
	{
		bool isResult = false;
		// Returns false on every path.
		if(instance.IsPluginInicialized())
		{
		}
		return isResult;
	}
	
	public static bool CloseSession()
	{
		bool isResult = false;
		if(instance.IsPluginInicialized())
		{
			if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				isResult = instance.componentClass.CallStatic <bool> ("plugin_closeFacebookSession");
			}
		}
		return isResult;
	}
	
	public static bool GetUserDataAsync(TransactionResultDelegate newDelegate)
	{
		bool isResult = false;
		if(instance.IsPluginInicialized())
		{
			// Rejected here because the editor branch below calls newDelegate without checking it.
			if(newDelegate == null)
			{
				UnityEngine.Debug.LogError("Inner Error. Delegate can not be null.");
				return false;
			}
			if(UnityEngine.Application.platform == RuntimePlatform.OSXEditor ||
				UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
			{
				isResult = true;
				// Sample profile JSON is parsed as if it came from Java. If parsing fails, the
				// delegate is not called but the method still returns true.
				string debugTextAnswer = "{\"picture\":{\"data\":{\"is_silhouette\":true,\"url\":\"https://photos.example/player_0.jpg\"}},\"id\":\"100000000000000\",\"gender\":\"male\",\"name\":\"Test Player\"}";
				if(FacebookData.SetUserData(debugTextAnswer))
				{
					// Passing null makes GetPaymentsTransactions do nothing.
					GetPaymentsTransactions(null);
					newDelegate(TransactionResult.TransactionSuccess);
				}
			}
			else if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				// Asks for the "me" node with the listed fields. The result arrives later as
				// "UserDataReady" or "GetUserDataFailed".
				isResult = instance.componentClass.CallStatic <bool> ("plugin_startUserDataRequest","me","id,picture,name,gender,devices");
				//Получаем результат, помещаем в делегат 
				if(isResult)
				{
					getUserDataDelegate = newDelegate;
					
				}
					
			}
		
		}
		return isResult;
	}
	
	public static string GetTransactionJSONResult()
	{
		// Stays string.Empty when the plugin is uninitialized or the platform is not Android.
		string isResult = string.Empty;
		if(instance.IsPluginInicialized())
		{
			if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				isResult =  instance.componentClass.CallStatic <string> ("plugin_getUserData");
			}
			
		}
		return isResult;
	}
	
	
	public static void SortFriendsAlphabetically(bool _isSort)
	{
		// Calling with true twice sorts only once. Passing false just resets the flag and leaves
		// the stored order as it is.
		if(_isSort && !is_sortFriendsAlphabetic)
		{
			FacebookData.SortFriendsData();
		}
		is_sortFriendsAlphabetic = _isSort;
	}
	
	public static bool GetFriendsDataAsync(TransactionResultDelegate newDelegate)
	{
		bool isResult = false;
		if(instance.IsPluginInicialized())
		{
			
			if(newDelegate == null) 
			{
				UnityEngine.Debug.LogError("Inner Error. Delegate can not be null.");
				return false;
			}
			if(UnityEngine.Application.platform == RuntimePlatform.OSXEditor ||
				UnityEngine.Application.platform == RuntimePlatform.WindowsEditor)
			{
				isResult = true;
				string debugAnswer = "{\"data\":[{\"picture\":{\"data\":{\"is_silhouette\":false,\"url\":\"https://photos.example/friend_1.jpg\"}},\"id\":\"100000000000001\",\"gender\":\"male\",\"devices\":[{\"os\":\"Android\"}],\"installed\":true,\"name\":\"Test Friend One\"},{\"picture\":{\"data\":{\"is_silhouette\":false,\"url\":\"https://photos.example/friend_2.jpg\"}},\"id\":\"100000000000002\",\"gender\":\"male\",\"devices\":[{\"os\":\"Android\"}],\"installed\":true,\"name\":\"Test Friend Two\"},{\"picture\":{\"data\":{\"is_silhouette\":false,\"url\":\"https://photos.example/friend_3.jpg\"}},\"id\":\"100000000000003\",\"gender\":\"male\",\"devices\":[{\"os\":\"Android\"}],\"installed\":true,\"name\":\"Test Friend Three\"},{\"picture\":{\"data\":{\"is_silhouette\":false,\"url\":\"https://photos.example/friend_4.jpg\"}},\"id\":\"100000000000004\",\"gender\":\"male\",\"devices\":[{\"os\":\"Android\"}],\"name\":\"Test Friend Four\"},{\"picture\":{\"data\":{\"is_silhouette\":false,\"url\":\"https://photos.example/friend_5.jpg\"}},\"id\":\"100000000000005\",\"gender\":\"male\",\"devices\":[{\"os\":\"Android\"}],\"name\":\"Test Friend Five\"},{\"picture\":{\"data\":{\"is_silhouette\":true,\"url\":\"https://photos.example/default.gif\"}},\"id\":\"100000000000006\",\"gender\":\"male\",\"devices\":[{\"os\":\"Android\"}],\"name\":\"Test Friend Six\"}]}";
				// If the sample list fails to parse, the delegate is not called but the method
				// still returns true.
				if(FacebookData.SetFriendsData(debugAnswer))
				{
					newDelegate(TransactionResult.TransactionSuccess);
				}
			}
			else if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				// Same request path as user data but for "me/friends". The same result strings
				// come back.
				isResult = instance.componentClass.CallStatic <bool> ("plugin_startUserDataRequest","me/friends","id,picture,name,gender,installed,devices");
				if(isResult)
				{
					getFriendsDataDelegate = newDelegate;
					
				}
			}
		}
		return isResult;
	}
	
	public static void SendRequestDialog(string infoMessage,string friendList,Dictionary<string,string> additionalParameters,RequestResultDelegate newDelegate)
	{
		if(instance.IsPluginInicialized())
		{
			// The result delegate is stored first. The inner call then sets requestDialogDelegate
			// to null, so the receiver's chain skips past it and reaches
			// requestResultDialogDelegate. The cast selects the other overload, because a bare
			// null would match both.
			requestResultDialogDelegate = newDelegate;
			SendRequestDialog(infoMessage,friendList,additionalParameters,(TransactionResultDelegate)null);
		}
	}
	
	public static void SendRequestDialog(string infoMessage,string friendList = "",Dictionary<string,string> additionalParameters=null,TransactionResultDelegate newDelegate=null)
	{
		if(instance.IsPluginInicialized())
		{
			string[] parameterKeys;
			string[] parameterValues;
			int additionalParametersCounter = 0;
			requestDialogDelegate = newDelegate;
			if(additionalParameters!=null)
			{
				// The dictionary is flattened into parallel arrays. A Dictionary's Keys and Values
				// enumerate in matching order, so index i pairs up. For example, {"a":"1","b":"2"}
				// gives ["a","b"], ["1","2"] and a count of 2.
				additionalParametersCounter = additionalParameters.Count;
				parameterKeys = new string [additionalParameters.Keys.Count];
				additionalParameters.Keys.CopyTo(parameterKeys,0);
				parameterValues = new string [additionalParameters.Values.Count];
				additionalParameters.Values.CopyTo(parameterValues,0);
			}
			else
			{
				// With no parameters, Java gets empty arrays and a count of 0 rather than nulls.
				parameterKeys = new string[0];
				parameterValues = new string[0];
			}
			
			if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				// friendList is not forwarded. Only the message and the flattened parameters reach
				// Java.
				instance.componentClass.CallStatic("plugin_sendRequestDialog", infoMessage, parameterKeys, parameterValues, additionalParametersCounter);
			}
		}
	}
	
	
	
	public static void SendRequestToFriend(string infoMessage,
		string friendId,
	                                               Dictionary<string,string> additionalParameters=null,
	                                                TransactionResultDelegate newDelegate=null)
	{
		if(instance.IsPluginInicialized())
		{
			string[] parameterKeys;
			string[] parameterValues;
			int additionalParametersCounter = 0;
			requestDialogDelegate = newDelegate;
			if(additionalParameters!=null)
			{
				additionalParametersCounter = additionalParameters.Count;
				parameterKeys = new string [additionalParameters.Keys.Count];
				additionalParameters.Keys.CopyTo(parameterKeys,0);
				parameterValues = new string [additionalParameters.Values.Count];
				additionalParameters.Values.CopyTo(parameterValues,0);
			}
			else
			{
				parameterKeys = new string[0];
				parameterValues = new string[0];
			}
			
			if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				// Same flattening as SendRequestDialog, with the target friend id added.
				instance.componentClass.CallStatic("plugin_sendRequestDialogToTarget", infoMessage, friendId, parameterKeys, parameterValues, additionalParametersCounter);
			}
		}
	}
	
	public static void SetIntentDataHandler(IntentHandlerDelegate newDelegate)
	{
		if(UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			// Has no initialization check. It registers "IntentHandler" as the method Java calls
			// with intent JSON.
			intentProcessDelegate = newDelegate;
			instance.componentClass.CallStatic("plugin_handleRequestsState", "IntentHandler");
		}
	}
	
	public static void ShowFeedDialog(string link, string description, string name, string caption, string picture,TransactionResultDelegate receiver = null)
	{
		if(instance.IsPluginInicialized())
		{
			// Only stores the receiver, which then waits for a "feedDialogSuccess" or
			// "feedDialogCanceled" message.
			feedDialogDelegate = receiver;
		}
	}
	
	public static void ShowShareDialog(string link, string description, string name, string caption, string picture,TransactionResultDelegate receiver = null)
	{
		if(instance.IsPluginInicialized())
		{
			// Shares feedDialogDelegate with ShowFeedDialog, so a later call replaces any receiver
			// still pending.
			feedDialogDelegate = receiver;
		}
	}
	
	public static void PostPhotoOnFacebook(byte[] imageBytes, string message, string url, TransactionResultDelegate receiver = null)
	{
		if(instance.IsPluginInicialized())
		{
			// Stores the receiver, which waits for "postPhotoSuccess" or "postPhotoCancel".
			postPhotoDelegate = receiver;
		}
	}
	
	public static void CanvasPay(string product, PluginConstants.PurchaseTransactionResultDelegate callback)
	{
		// Reports failure synchronously, before returning.
		callback(PluginConstants.PurchaseTransactionResult.TransactionFailed);
	}
	
	public static void SubscriptionPay(string product, PluginConstants.PurchaseTransactionResultDelegate callback)
	{
		callback(PluginConstants.PurchaseTransactionResult.TransactionFailed);
	}
		
	public static void GetPaymentsTransactions(TransactionResultDelegate callback)
	{
		if(callback!=null)
		{
			// A null callback is tolerated here, unlike the other failure-only methods below.
			callback(TransactionResult.TransactionFailure);
		}
	}
	
	public static void AsyncTestProductPurchased(string productId, TransactionResultDelegate resultReceiver)
	{
		resultReceiver(TransactionResult.TransactionFailure);
	}
	
	public static bool IsProductAlreadyPurchased(string productId)
	{
		return false;
	}
	
	public static void CheckGrantedPermission(string permission, Action<bool> resultReceiver)
	{
		resultReceiver(false);
	}
	
	public static void RequestNewPermissions(string[] permissions, TransactionResultDelegate receiver)
	{
		receiver(TransactionResult.TransactionFailure);
	}
	
	public static void ShareCustomStory(string url, string objectType, string objectId, string message, TransactionResultDelegate receiver, bool isExplicitlyShared)
	{
	}
	
	public static void UpdateFBFrameAutoresize()
	{
	}
	
	public static void LogEvent(string eventName, Dictionary<string,string> parameters)
	{
		// Logs only. The parameters are encoded to JSON for the log line.
		Debug.Log("Facebook event: " + eventName + " " + MiniJSON_dortador.jsonEncode(parameters));
	}
	
	public static void LogPurchaseEvent(float price, string currency)
	{
		Debug.Log("Facebook purchase event: " + price + " " + currency);
	}
}
