/*
 * Keeps one shared connection to a game server. Login posts the login fields and, on success,
 * stores the client token the server returns. While that token is non-negative, Update keeps one
 * long-poll request open to the listener endpoint and restarts it when it ends or times out. A
 * poll answer is either a plain control word, which can clear the token and report a disconnect
 * reason, or a JSON object whose "com" value picks a handler registered in Awake. Commands, API,
 * admin and free requests all share one coroutine that posts form fields with the device id in a
 * "uid" header and retries once on a transport error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConnectionManager : MonoBehaviour
{
	/// <summary>
	/// Path suffixes appended to SERVER_URL: listener is the long-poll endpoint, login returns the
	/// token, command requests carry a "com" field and api requests carry an "api" field.
	/// </summary>
	private const string SERVER_LISTENER_URL = "/listen/";
	private const string SERVER_LOGIN_URL    = "/login/";
	private const string SERVER_COMMAND_URL  = "/command/";
	private const string SERVER_API_URL      = "/api/";

    public static readonly string SERVER_RELEASE_URL = "http://203.0.113.10:506";
    public static readonly string SERVER_RELEASE_URL_HTTPS = "https://game-server.example/https_506";
    public static readonly string SERVER_DEBUG_URL = "http://192.168.2.142:8888";
    /// <summary>
    /// Base address read each time a request is started, so a change made through DEBUG affects
    /// only requests started afterwards.
    /// </summary>
    public static string SERVER_URL          = "http://203.0.113.10:505";


	/// <summary>
	/// Assigned in Awake; the static methods reach the token, the receivers and the disconnect
	/// delegate through it, and most of them only log an error or do nothing while it is null.
	/// </summary>
	private static ConnectionManager instance;
	private DisconnectReceiver onDisconnect;
	/// <summary>
	/// True while a poll coroutine is running; Update starts a new poll only when it is false, so
	/// each path that ends a poll must clear it or the loop stalls.
	/// </summary>
	private bool hasWaitingConnection;
	private Coroutine waitingConnection;
    /// <summary>
    /// Holds the most recent listener request only; command and API requests are not stored here.
    /// </summary>
    public static WWW current_request;
    /// <summary>
    /// Static so that CurrentServer can read it without an instance; the DEBUG setter changes it
    /// and refreshes SERVER_URL in the same step.
    /// </summary>
    private static bool useDebugEnviroment = true;
    public bool DEBUG
    {
        get { return useDebugEnviroment; }
        set { useDebugEnviroment = value; SERVER_URL = CurrentServer(); }
    }

    /// <summary>
    /// Seconds since the current poll started; Update adds frame time to it and
    /// StartWaitingConnection resets it.
    /// </summary>
    public float longPulltimer = 0.0f;
    /// <summary>
    /// Seconds a poll may stay open before Update abandons it; the "ConnectionParameters" poll
    /// message can change it at run time.
    /// </summary>
    private static float maxLongPullWaitTime = 65.0f;

	// Server return tags:
	// ------------------------
	private const string NEED_CONNECT_TAG = "need_login";
	// server listener answer

	private const string RECEIVE_FBUPDATE = "fb_update";
	private const string RECEIVE_BATTLE_INVITE = "battle_invite";
	private const string RECEIVE_BATTLE_START = "battle_start";
	private const string RECEIVE_BATTLE_TURN = "make_turn";
	private const string RECEIVE_BATTLE_BREAK = "battle_break";
	// ------------------------

    public static int ClientToken
    {
        // Returns 0 when no instance exists, -1 before login or after a disconnect, otherwise the
        // token from the last successful login.
        get
        {
            if (instance == null)
            {
                Debug.Log("long poll component must be attached");
                return 0;
            }
            return instance.clientToken;
        }
    }

	/// <summary>
	/// Maps a poll message's "com" value to its handler; Dictionary.Add throws on a duplicate key,
	/// so each tag can be registered only once.
	/// </summary>
	private Dictionary<string, PollReceiver> receivers = new Dictionary<string, PollReceiver>();

    /// <summary>
    /// Order of choice: a non-empty GAME_SERVER_URL environment variable wins. Otherwise the debug
    /// address is used when the debug flag is set. Otherwise the release address is used, switched
    /// to the HTTPS release address for one store type.
    /// </summary>
    public static string CurrentServer()
    {
        string server = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (!string.IsNullOrEmpty(server))
            return server;
        if (useDebugEnviroment)
            server = SERVER_DEBUG_URL;
        else
        {
            server = SERVER_RELEASE_URL;
            if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.DmmGameStore)
                server = SERVER_RELEASE_URL_HTTPS;
        }
        return server;
    }

	/// <summary>
	/// A registration made while instance is still null is dropped without any message.
	/// </summary>
	public static void AddListener(string tag, PollReceiver receiver)
	{
		if (instance != null)
			instance.receivers.Add(tag, receiver);
	}

	/// <summary>
	/// -1 means not logged in. Update runs the poll loop only while the value is &gt;= 0, and Login
	/// sets it from the server's "client_token".
	/// </summary>
	private int clientToken = -1;
	/// <summary>
	/// Set back to maxReconnectCount after each poll that finishes without a transport error.
	/// </summary>
	public int reconnectCount = 2;
	public int maxReconnectCount = 2;


	/// <summary>
	/// instance must be assigned first because AddListener does nothing while it is null. Assigning
	/// DEBUG also recomputes SERVER_URL before any request can be built.
	/// </summary>
	private void Awake()
	{
		instance = this;
        DEBUG = PluginParameters.pluginParameters.isDebugBuild;

        // The invitation handler ignores the message payload and passes an empty string on.
        AddListener(RECEIVE_BATTLE_INVITE, delegate(IDictionary data)
		{
            if (ServerOperations.invitationListener != null)
                ServerOperations.invitationListener(string.Empty);
		});

		AddListener("chat_update", ChatManager.ServerNotificationReceiver);


		AddListener("update_map_points",   MapInfo.OnUpdateMapPointsFromServerReceived);
        AddListener("friends_change", FriendsManager.OnFriendsChange);
        
        // Registered with an empty body so that fb_update messages are consumed with no effect.
        AddListener(RECEIVE_FBUPDATE, delegate(IDictionary data)
        {
        });

        AddListener("invite_command", InviteManager.ProcessInviteCommand);

        // The "as" cast yields null when "data" is not a string, so the purchase helper then
        // receives null.
        AddListener("purchase_ok", delegate(IDictionary dictionary)
        {
            SuperSonicComponent.WebLog("SERVER COMMAND RECEIVED:" + dictionary["com"]);       
            string str = dictionary["data"] as string;
            PurchaseHelper.ProcessPurchaseServerResponse(str, PurchaseHelper.GamePurchases.LiveRestore);
        });

		AddListener("battle_message", BattleManager.MessageListener);
		AddListener("GameActivity", GameActivity.MessageListener);
        AddListener("achievements_updates", Achievements.MessageListener);
        AddListener("DailyQuestUpdate", DailyQuestMenu.MessageListener);
        AddListener("ConnectionParameters", OnLongPullTimeChange);
        AddListener("glory_updated", LeaderboardMenu.OnGloryUpdate);
        AddListener("clan_manager", ClanManager.MessageListener);
	}

    /// <summary>
    /// The value is unboxed as double, so a boxed value of any other type throws. For example,
    /// {"time": 30} sets the poll limit to 30 seconds.
    /// </summary>
    public void OnLongPullTimeChange(IDictionary parameters)
    {
        if (parameters.Contains("time"))
            maxLongPullWaitTime = (float)(double)parameters["time"];
    }
	
	/// <summary>
	/// The client token goes out as a form field and the device id as a header. On a transport
	/// error the token becomes -1 and ServerError is reported, which keeps Update from starting
	/// further polls until the next successful login.
	/// </summary>
	private IEnumerator StartWaitingConnection()
	{
		hasWaitingConnection = true;
        this.longPulltimer = 0.0f;
		WWWForm form = new WWWForm();
		form.AddField("uid",clientToken);
        var headers = form.headers;
        headers["uid"] = SystemInfo.deviceUniqueIdentifier;
        WWW request = new WWW(SERVER_URL + SERVER_LISTENER_URL, form.data, headers);
        current_request = request;
		// Checking the error inside the loop condition lets a failed request leave the loop before
		// isDone becomes true.
		while(!request.isDone && string.IsNullOrEmpty(request.error))
			yield return null;

		if(!string.IsNullOrEmpty(request.error))
		{
			Debug.LogError("poll connection error:" + request.error);
			clientToken = -1;
			if(onDisconnect != null)
				onDisconnect(DisconnectReason.ServerError);
			hasWaitingConnection = false;
			yield break;
		}

		reconnectCount = maxReconnectCount;

		// Control words are compared as plain text before any JSON parsing is tried.
		if(request.text == NEED_CONNECT_TAG)
		{
			clientToken = -1;
			// reconnect
			onDisconnect(DisconnectReason.NeedReconnect);
		}
        else if (request.text == "drop_connection")
        {
            // This branch leaves hasWaitingConnection true (see the end of the method), so no new
            // poll starts until Update's timeout clears the flag after maxLongPullWaitTime.
            Debug.Log("Droping connection");
        }
		else if (request.text == "AnotherClientAlreadyLogin")
		{
			clientToken = -1;
			onDisconnect(DisconnectReason.AnotherClientLoggined);
        }
		// Process responce
		else if (request.text != null && request.text != string.Empty)
		{
            // A message with no "com" value, or with a tag that has no registered handler, is
            // ignored.
            IDictionary response = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
			if ((string)response["com"] != null && receivers.ContainsKey((string)response["com"]))
			{
				PollReceiver receiver = receivers[(string)response["com"]];
				receiver(response);
			}
		}

        // For every other outcome, clearing the flag lets the next Update start a fresh poll right
        // away.
        if (request.text != "drop_connection")
            hasWaitingConnection = false;
	}

	/// <summary>
	/// Each parameter becomes one form field, and the device id goes in the "uid" header. On a
	/// transport error the same form is sent once more, and a second error reaches the receiver
	/// with success false. A "WrongConnection" body goes to LoginManager as NetworkError instead of
	/// to the receiver; any other body reaches the receiver with success true. The receiver may be
	/// null.
	/// </summary>
	private IEnumerator SendPostRequest(string RequestLink, Parameter[] parameter = null, RequestReceiver receiver = null)
	{
		WWWForm form = new WWWForm();
		// Process parameters list
		if (parameter != null)
			for (int i = 0; i < parameter.Length; i++)
				form.AddField(parameter[i].name, parameter[i].value);
        var headers = form.headers;
        headers["uid"] = SystemInfo.deviceUniqueIdentifier;
		WWW request = new WWW(RequestLink, form.data, headers);
		while (!request.isDone && string.IsNullOrEmpty(request.error))
			yield return null;

        // Process answer
		if (!string.IsNullOrEmpty(request.error))
        {
            string commandType = "Unknown";

            for (int i = 0; i < parameter.Length; i++)
            {                
                if (parameter[i].name == "com" || parameter[i].name == "api")
                {
                    commandType = parameter[i].value;                    
                    break;
                }
            }
            

            // The retry reuses the same form bytes and headers, so both attempts send identical
            // data.
            WWW requestSecond = new WWW(RequestLink, form.data, headers);
            while (!requestSecond.isDone && string.IsNullOrEmpty(requestSecond.error))
                yield return null;

            if (!string.IsNullOrEmpty(requestSecond.error))
            {
                Debug.Log("request error: " + requestSecond.error + ", link:" + RequestLink);
                if (receiver != null)
                    receiver(requestSecond.error.ToString(), false);
            }
            else
            {
                if (requestSecond.text == "WrongConnection")
                    LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
                else
                    if (receiver != null)
                        receiver(requestSecond.text, true);
            }
            yield break;
		}

        if (request.text == "WrongConnection")
            LoginManager.OnDisconnectDelegate(DisconnectReason.NetworkError);
        else
            if (receiver != null)
                receiver(request.text, true);
	}

	/// <summary>
	/// The caller's parameters come first, followed by "com" and the token as "uid". For example,
	/// two caller parameters give the array [p0, p1, com, uid]. The token is sent even when it is
	/// -1.
	/// </summary>
	public static void SendRequest(string command, Parameter[] parameters = null, RequestReceiver receiver = null)
	{
		if (instance != null)
		{
            Parameter[] parameterArray;
            if (parameters == null)
            {
                parameterArray = new Parameter[2];
                parameterArray[0] = new Parameter("com", command);
                parameterArray[1] = new Parameter("uid", instance.clientToken.ToString());
            }
            else
            {
                parameterArray = new Parameter[parameters.Length + 2];
                for (int i = 0; i < parameters.Length; i++)
                    parameterArray[i] = parameters[i];

                parameterArray[parameters.Length] = new Parameter("com", command);
                parameterArray[parameters.Length + 1] = new Parameter("uid", instance.clientToken.ToString());
            }
			instance.StartCoroutine(instance.SendPostRequest(SERVER_URL + SERVER_COMMAND_URL, parameterArray, receiver));
        }
		else
			Debug.LogError("Need to attach ConnectionManager to GameObject");
	}

    /// <summary>
    /// "com" and a fixed phrase are placed first, with the caller's parameters after them, and the
    /// request goes to "/admin/" without the token. parameters must be non-null because its Length
    /// is read.
    /// </summary>
    public static void SendAdminRequest(string command, Parameter[] parameters, RequestReceiver receiver)
    {
        if (instance != null)
        {
            Parameter[] parameters2 = new Parameter[parameters.Length + 2];
            parameters2[0] = new Parameter("com", command);
            parameters2[1] = new Parameter("phrase", "ADMIN_PHRASE_PLACEHOLDER");
            for (int i = 0; i < parameters.Length; i++)
                parameters2[i + 2] = parameters[i];

            instance.StartCoroutine(instance.SendPostRequest(SERVER_URL + "/admin/", parameters2, receiver));
        }
        else
            Debug.LogError("Need to attach ConnectionManager to GameObject");
    }

    /// <summary>
    /// The request goes to the caller's full URL instead of SERVER_URL, with only "com" prepended
    /// and no token.
    /// </summary>
    public static void SendFreeRequest(string url, string command, Parameter[] parameters, RequestReceiver receiver)
    {
        if (instance != null)
        {
            Parameter[] parameters2 = new Parameter[parameters.Length + 1];           
            parameters2[0] = new Parameter("com", command);
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters2[i + 1] = parameters[i];
            }
            instance.StartCoroutine(instance.SendPostRequest(url, parameters2, receiver));
        }
        else
            Debug.LogError("Need to attach ConnectionManager to GameObject");
    }

    /// <summary>
    /// Null keys or values become empty arrays. The i-th key is paired with the i-th value, so
    /// values needs at least as many entries as keys. For example, api "x", keys {"a"} and values
    /// {"1"} give [api=x, uid=token, a=1].
    /// </summary>
    public static void CallServerApi(string api, string[] keys = null, string[] values = null, RequestReceiver receiver = null)
    {
        if (instance != null)
        {
            if (keys == null)
                keys = new string[0];
            if (values == null)
                values = new string[0];

            Parameter[] parameterArray = new Parameter[2 + keys.Length];
            parameterArray[0] = new Parameter("api", api);
            parameterArray[1] = new Parameter("uid", instance.clientToken.ToString());
            for (int i = 0; i < keys.Length; i++)
                parameterArray[i + 2] = new Parameter(keys[i], values[i]);
            
            instance.StartCoroutine(instance.SendPostRequest(SERVER_URL + SERVER_API_URL, parameterArray, receiver));
        }
        else
            Debug.LogError("Need to attach ConnectionManager to GameObject");
    }

    /// <summary>
    /// Shorthand for an API call with no extra fields.
    /// </summary>
    public static void CallServerApi(string api, RequestReceiver receiver = null)
    {
        CallServerApi(api, null, null, receiver);
    }
		
	/// <summary>
	/// The "result" field of the JSON reply selects the outcome. A result value not handled below,
	/// or a reply that does not decode to an object, causes no callback.
	/// </summary>
	public static void Login(LoginType loginType = LoginType.ByDeviceId, string loginInfo = "", ConnectReceiver onConnect = null, string additionalData = "")
	{
        if (instance != null)
        {
            BaseFunctions.SystemLanguages lang = Localizations.currentLanguage;
            string langCode = Localizations.currentLangCode;
            // Only the whole-hour part of the offset is sent; for example, an offset of +5:30
            // gives 5.
            int timeZoneOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours;
            List<Parameter> parameters = new List<Parameter>();
            parameters.Add(new Parameter("login_type", ((int)loginType).ToString()));
            if (loginType == LoginType.CheckIsAccountExist)
            {
                // loginInfo must have the form "type,id", as CheckIsAccountExist builds it; the
                // first two pieces become check_type and check_id.
                string[] ids = loginInfo.Split(","[0]);
                parameters.Add(new Parameter("check_type", ids[0]));
                parameters.Add(new Parameter("check_id", ids[1]));
            }
            else
            {
                parameters.Add(new Parameter("login", loginInfo));
                if (!string.IsNullOrEmpty(additionalData))
                    parameters.Add(new Parameter("additional_data", additionalData));
                parameters.Add(new Parameter("client_version", MainInterface.clientVersion.ToString()));
                parameters.Add(new Parameter("store_type", ((int)PluginParameters.pluginParameters.usedStoreName).ToString()));
                parameters.Add(new Parameter("langcode", langCode));
                parameters.Add(new Parameter("language", ((int)lang).ToString()));
                parameters.Add(new Parameter("connection_id", GamePreferences.gamePreferences.client_connection_id.ToString()));
                parameters.Add(new Parameter("time_zone_offset", timeZoneOffset.ToString()));
                parameters.Add(new Parameter("is_editor", Application.isEditor.ToString()));
            }
	        // The timing event started here is ended only on the Success branch.
	        GoogleAnalytics.StartTimingEvent("server", "login");
            instance.StartCoroutine(instance.SendPostRequest(SERVER_URL + SERVER_LOGIN_URL, parameters.ToArray(),
                delegate(string response, bool success)
                {
                    if(success)
                    {
						IDictionary ansvr = (IDictionary)MiniJSON_dortador.jsonDecode(response);					

                        if(ansvr != null)
                        {
                            if(ansvr.Contains("result"))
                            {
                                if((string) ansvr["result"] == "Success")
                                {
                                    GoogleAnalytics.EndTimingEvent("server", "login", string.Empty);
                                    // The token arrives as a JSON number, is unboxed as double and
                                    // truncated to int; a negative value is reported as
                                    // ServerError instead of a connection.
                                    instance.clientToken = (int)(double)ansvr["client_token"];                                
                                    if(instance.clientToken >= 0)
                                    {
                                        if(onConnect != null)
                                            onConnect(response);
                                        else
                                            Debug.LogError("Need to set connect delegate");
                                    }
                                    else
                                    {
                                        if(instance.onDisconnect != null)
                                            instance.onDisconnect(DisconnectReason.ServerError);
                                        else
                                            Debug.LogError("Need to set disconnect delegate. "+ DisconnectReason.ServerError.ToString() );
                                    }
                                    // New-player registration runs on Success whatever the sign of
                                    // the token.
                                    if (ansvr.Contains("is_new_player"))
                                    {
                                        bool isNewPlayer = (bool)ansvr["is_new_player"];
                                        if (isNewPlayer)
                                        {
                                            CustomAnalytics.Registration(loginType.ToString());
	                                        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G900Login, 0);
                                        }
                                    }
                                }
                                else if((string) ansvr["result"] == "Logout")
                                {
                                    // On a Logout result, onConnect is called when one is given;
                                    // otherwise the disconnect delegate receives the Logout
                                    // reason.
                                    if(onConnect != null)
                                        onConnect(response);
                                    else if(instance.onDisconnect != null)
                                        instance.onDisconnect(DisconnectReason.Logout);
                                }
								else if ((string)ansvr["result"] == "AnotherClientAlreadyLogin")
								{
									if (instance.onDisconnect != null)
										instance.onDisconnect(DisconnectReason.AnotherClientLoggined);
								}
                                else if ((string)ansvr["result"] == "VersionMismatch")
                                {
                                    if (instance.onDisconnect != null)
                                        instance.onDisconnect(DisconnectReason.VersionMismatch);
                                }
                                else if ((string)ansvr["result"] == "TechnicalWork")
                                {
                                    if (instance.onDisconnect != null)
                                        instance.onDisconnect(DisconnectReason.TechnicalWork);
                                }
                                else if ((string)ansvr["result"] == "MissingLoginTypeArgument")
                                {
                                    if (instance.onDisconnect != null)
                                        instance.onDisconnect(DisconnectReason.MissingLoginTypeArgument);
                                }
                                else if ((string)ansvr["result"] == "check")
                                {
                                    // "check" answers come from CheckIsAccountExist calls and go
                                    // straight to the callback.
                                    onConnect(response);
                                }
                            }
                        }
                    }
                    else
                    {
                        // This branch runs only after both attempts in SendPostRequest have
                        // failed.
                        if(instance.onDisconnect != null)
                            instance.onDisconnect(DisconnectReason.NetworkError);
                        Debug.Log("Login connection Error: " + response);
                    }
                }));
        }
        else
            Debug.LogError("Need to attach ConnectionManager to GameObject");
	}

    public static void Logout(ConnectReceiver onConnect = null)
	{
		// Login only starts a coroutine, so the token is cleared right away, before the server
		// answers. This stops Update from starting new polls at once.
		Login(LoginType.Logout, ClientToken.ToString(), onConnect);
        instance.clientToken = -1;
	}

    public static void CheckIsAccountExist(string acc_type, string acc_id, ConnectReceiver callBack)
    {
        // Joins the two values with a comma; Login splits them again into check_type and check_id.
        Login(LoginType.CheckIsAccountExist, acc_type + "," + acc_id, callBack);
    }

	/// <summary>
	/// Only one disconnect delegate is held; each call replaces the previous one.
	/// </summary>
	public static void SetReceiver(DisconnectReceiver onDisconnect)
	{
		if (instance != null)
			instance.onDisconnect = onDisconnect;
	}

	/// <summary>
	/// First, a poll starts when logged in and none is running. Then a running poll's timer
	/// advances, and once it reaches maxLongPullWaitTime the coroutine is stopped and the flag
	/// cleared, so the next frame starts a new poll. For example, with the default 65 s limit at 60
	/// frames per second, a silent poll is replaced after about 3900 frames.
	/// </summary>
	private void Update()
	{
		// Start server listener if needed
		if (clientToken >= 0 && !hasWaitingConnection)
		{
			hasWaitingConnection = true;
			waitingConnection = StartCoroutine(StartWaitingConnection());
		}

		// If server not answer yet - reconnect
		if (clientToken >= 0 && hasWaitingConnection)
		{
            if (longPulltimer < maxLongPullWaitTime)
                longPulltimer += Time.deltaTime;
            else
            {
                hasWaitingConnection = false;
                if (waitingConnection != null)
                    StopCoroutine(waitingConnection);
                waitingConnection = null;
                longPulltimer = 0f;
            }
		}
	}

	/// <summary>
	/// RequestReceiver gets the response body, or the error text with success false. PollReceiver
	/// gets the decoded JSON object of a poll message.
	/// </summary>
	public delegate void RequestReceiver(string message, bool success);
    public delegate void PollReceiver(IDictionary data);
	public delegate void ConnectReceiver(string additionalJsonData);
	public delegate void DisconnectReceiver(DisconnectReason reason);

	/// <summary>
	/// The login types under the names the older menus use.
	/// </summary>
	public static class LoginTypes
	{
		public const LoginType ByDeviceId = LoginType.ByDeviceId;
		public const LoginType ByFacebook = LoginType.ByFacebook;
	}

	/// <summary>
	/// The XmlEnum attributes make XML serialization write each member as its numeric value. Login
	/// also sends the integer value as "login_type".
	/// </summary>
	[System.Serializable]
	public enum LoginType
	{
        [System.Xml.Serialization.XmlEnumAttribute("0")] InProcess = 0,
        [System.Xml.Serialization.XmlEnumAttribute("1")] CheckIsAccountExist = 1,
        [System.Xml.Serialization.XmlEnumAttribute("2")] ByFacebook = 2,
        [System.Xml.Serialization.XmlEnumAttribute("3")] ByDeviceId = 3,
        [System.Xml.Serialization.XmlEnumAttribute("4")] ByVK = 4,
        [System.Xml.Serialization.XmlEnumAttribute("5")] ByOK = 5,
        [System.Xml.Serialization.XmlEnumAttribute("6")] ByGameCenter = 6,
        [System.Xml.Serialization.XmlEnumAttribute("7")] ByGooglePlay = 7,
        [System.Xml.Serialization.XmlEnumAttribute("8")] ByXboxLive = 8,
        [System.Xml.Serialization.XmlEnumAttribute("9")] ByTele2GC = 9,
        [System.Xml.Serialization.XmlEnumAttribute("-1")] Logout = -1,
	}

	/// <summary>
	/// One name/value pair that SendPostRequest adds as one form field.
	/// </summary>
	public struct Parameter
	{
        public string name;
        public string value;

		public Parameter(string newName, string newValue)
		{
            name = newName;
            value = newValue;
		}
	}
}
