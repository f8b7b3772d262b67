/*
 * Writes and reads XML-serialized objects as files under Application.persistentDataPath, and on
 * request returns an MD5 hex hash of the loaded file. Read errors are logged and produce the
 * type's default value. The H5Storage methods return fixed values and store nothing.
 * IsCacheEnabled decides from platform and store whether caching is allowed.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class DataProduce 
{
	public const bool isWebNotEditor = false;
	
    private static bool is_html5_storage_enabled;

    public static string H5StorageName()
    {
        return "undefined";
    }

    public static void H5StorageSetValue(string key, string val)
    {
    }

    public static string H5StorageGetValue(string key)
    {
        return String.Empty;
    }
 
    /// <summary>
    /// Overwrites the file under persistentDataPath; the writer is disposed even if Serialize
    /// throws.
    /// </summary>
    public static void SaveDataToXMLFile<T>(T data, string filename)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        using (StreamWriter sw = new StreamWriter(new FileStream(Application.persistentDataPath + "/" + filename, FileMode.Create, FileAccess.Write), Encoding.UTF8))
        {
            xs.Serialize(sw, data);
            sw.Dispose();
        }
    }
    
	
    public static T LoadDataFromXMLFile<T>(string filename)
    {
        string dummyout;
        return LoadDataFromXMLFile<T>(filename, false, out dummyout);
    }

    public static T LoadDataFromXMLFile<T>(string filename, out string hash)
    {
        return LoadDataFromXMLFile<T>(filename, true, out hash);
    }
    
    /// <summary>
    /// A missing file or bad XML is logged and yields default(T) with hash "-1"; the stream is
    /// disposed afterwards either way.
    /// </summary>
    private static T LoadDataFromXMLFile<T>(string filename, bool is_need_hash, out string hash)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
       	Stream stream = null;
        T retVal = default(T);
        hash = "-1";
        try{
	        stream = new FileStream(Application.persistentDataPath + "/" + filename, FileMode.Open, FileAccess.Read);
	        	       
	        // xml parse
	        retVal = (T)xs.Deserialize(stream);
	        
	        // md5 hash
	        if (is_need_hash)
	        {
		        // Rewinds because Deserialize leaves the position after the data read, so the hash
		        // covers the whole file from its start.
		        stream.Position = 0;
		        using (MD5 md5 = MD5.Create())
		        {
		            byte[] hashBytes = md5.ComputeHash(stream);
		
		            StringBuilder hashStrBuilder = new StringBuilder();
		            for (int i = 0; i < hashBytes.Length; i++)
		            {
		                // "x2" turns each of the 16 MD5 bytes into two lowercase hex digits,
		                // giving a 32-character string.
		                hashStrBuilder.Append(hashBytes[i].ToString("x2"));
		            }
		            hash = hashStrBuilder.ToString();
		        }
	        }
        }
        catch(Exception e){
        	Debug.Log("Load " + filename + " for type " + typeof (T) + " error: " + e.Message);
        }        
        
        if (stream != null)
        	stream.Dispose();
        
        return retVal;
    }
    
    public static bool IsCacheEnabled()
    {
    	// False only on WebGL when the store is OkPayments, VkPayments or FBPayments.
    	return Application.platform != RuntimePlatform.WebGLPlayer ||
    		!(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.OkPayments ||
    		PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.VkPayments ||
    		PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.FBPayments) ;
    }        
}
