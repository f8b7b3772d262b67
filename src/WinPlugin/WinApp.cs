/*
 * Exposes platform services, mostly static: store purchases and license state, push and callback
 * hooks, dialogs, preferences, files, alarms and app info. Most queries return fixed values, such
 * as a full license, an available network, a zero price and an empty preference, and the action
 * methods do nothing. Purchases are the one stateful path: OnLicenseChanged sets two private
 * flags, and PurchaseApp or PurchaseProduct hands the matching flag to the shared static
 * PurchaseCompleted delegate.
 */
using System;
using System.IO;


namespace WinPlugin
{
    public class WinApp
    {
        #region Delegates&Constants

        /// <summary>
        /// Product ID that PurchaseApp passes to PurchaseCompleted when the whole app, not a single
        /// product, is bought.
        /// </summary>
        public const string APPLICATION = "APP";

        public delegate void ButtonListenerInDialog(DialogResult result);
        public enum DialogResult
        {
            firstButton,
            secondButton,
        }

        public enum MessageBoxButton
        {
            OK,
            OKCancel,
        }

        public delegate void OpenURLResult(bool result);

        public delegate bool IsUnityDebugBuild();
        /// <summary>
        /// Static hook that the host assigns to report whether it runs as a debug build.
        /// </summary>
        public static IsUnityDebugBuild WinPluginDebugMode;

        #endregion

        #region Init
        public class LicenseInformation 
        {
            public bool isTrial; // Whether the current license is a trial license.
            public bool isActive;
        }
        public static LicenseInformation license;
        /// <summary>
        /// Result reported by PurchaseApp; false by default until OnLicenseChanged sets it true.
        /// </summary>
        private bool PurchaseAppResult;
        private bool PurchaseProductResult;

        #endregion

        #region Listeners apis
        public delegate void PurchaseResult(bool result,string ProductID);
        /// <summary>
        /// Shared static callback for both purchase methods: the bool is the stored result and the
        /// string is the product ID, or APPLICATION for the app itself.
        /// </summary>
        public static PurchaseResult PurchaseCompleted;

        public delegate void EnableFulfilledConsumable(string productID);
        public static EnableFulfilledConsumable FulfilledConsumableNeedEnable;

        //windows push support
        public static string pushChannelUri;
        public delegate void WinPushRecieved(string pushMessage);
        /// <summary>
        /// Static listener that callers assign to receive push message text.
        /// </summary>
        public static WinPushRecieved RecieveWinPush;
        #endregion

        #region Public apis
        public static void RefreshCache()
        {
        }

        public static bool IsFull
        {
            get
            {
                // Always reports the full version, never a trial.
                return true;
            }
        }
        public WinApp()
        {
        }

        public static string GetCurrentAppName()
        {
           return "AppName";
        }
        public static void SetCurrentThreadCulture(string culture)
        {
        }
       
        public void ReportUnfulfilledConsumables()
        {
        }

        public static bool isProductActive(string ProductID)
        {
            return false;
        }
        public void PurchaseApp()
        {
            // Invokes the delegate without a null check, so PurchaseCompleted must be assigned
            // before this call or a NullReferenceException is thrown.
            PurchaseCompleted(PurchaseAppResult, APPLICATION);
        }
        public void PurchaseProduct(String ProductID, bool isConsumable = false)
        {
            // The callback gets PurchaseProductResult, false until OnLicenseChanged runs, with the
            // caller's ID; PurchaseCompleted must be assigned here too.
            PurchaseCompleted(PurchaseProductResult, ProductID);
        }
        /// <summary>
        /// Turns both stored results true, so every later purchase call reports success.
        /// </summary>
        void OnLicenseChanged()
		{
            PurchaseAppResult = true;
            PurchaseProductResult = true;
        }

        public static string GetPrice(string ProductID)
        {
            // Gives the same text for every product ID.
            string price = "0.0$";
            return price;
        }

        public static bool isNetworkAvaliable()
        {
            bool connectionProfile = true;
            return connectionProfile;
        }
        #endregion

        #region Utilites
        public static Stream GetFileStream(string fileName)
        {
            // Returns null for any name, so callers must handle a null stream.
            Stream stream = null;
            return stream;
        }
        public static void messageBox(string message, string caption, string buttonTitle = "OK", ButtonListenerInDialog callBack = null)
        {
        }
        public static void dialog(string message, string caption, string Button1Tag, string Button2Tag, ButtonListenerInDialog callBack)
        {
        }

        public static string GetCurrentLanguage()
        {
            string result = "CurrentLanguage";
            return result;
        }

        public static void openURL(string URL, OpenURLResult callback)
        {
        }

        public static void rateIt()
        {
        }
        #endregion
		
		#region Private Methods
        public static string getBuildVersion()
        {
            string result = "0.0";
            return result;
        }
		#endregion

        #region Preferences

        public static bool isPreferencesContainsKey(string key)
        {
            // Answers true for any key, including null or empty.
            return true;
        }
        public static string plugin_getStringPreferenceParameter(string keyName, string defaultValue)
        {
            string result = string.Empty;
            return result;
        }

        public static void plugin_setStringPreferenceParameter(string keyName, string newValue)
        {
        }

        public static void plugin_removeStringParameter(string keyName)
        {
        }

        public static void plugin_clearStringParameters()
        {
        }

        #endregion

        #region File System
        public static void CreateFile(string path)
        {
        }
        public static void DeleteFile(string path)
        {
        }
        public static bool isFileExist(string path)
        {
            // Reports every path as existing, even after DeleteFile.
            return true;
        }
        #endregion

        #region Push Notifications
        public static void PushNotificationInit()
        {
        }
        #endregion  

        #region Alarms & Reminders  
        /// <summary>
        /// Each scheduling method here returns false whatever its arguments, so callers see every
        /// alarm, reminder or toast as not created.
        /// </summary>
        public static bool CreateNewAlarm(string message, DateTime showTime, string alarmName = "defaultAlarm", string soundFile = "")
        {
            bool result = false;
            return result;
        }
        public static bool CreateNewReminder(string title, string message, DateTime showTime, string remindermName = "defaultReminder")
        {
            bool result = false;
            return result;
        }
        public static bool CreateNewLocalToast(string message, string image, DateTime showTime, string toastName)
        {
            bool result = false;
            return result;
        }
        #endregion
    }
}
