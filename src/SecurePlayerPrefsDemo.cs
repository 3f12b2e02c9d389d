/*
 * Round-trips values through SecurePlayerPrefs at Start. It writes and logs four primitive keys,
 * then saves a SecureplayerPrefsDemoClass under key "name" with SecureDataManager. A second
 * manager then reloads that object, and its fields are logged.
 */
using UnityEngine;
using SecPlayerPrefs;

public class SecurePlayerPrefsDemo : MonoBehaviour {

	void Start () {
	        SecurePlayerPrefs.SetFloat("float",  0.1f);
	        SecurePlayerPrefs.SetBool("bool", true);
	        SecurePlayerPrefs.SetInt("int", 100);
	        SecurePlayerPrefs.SetString("string", "amazing!");


	        Debug.Log(SecurePlayerPrefs.GetFloat("float"));
	        Debug.Log(SecurePlayerPrefs.GetBool("bool"));
	        Debug.Log(SecurePlayerPrefs.GetInt("int"));
	        Debug.Log(SecurePlayerPrefs.GetString("string"));
	        
	        SecureplayerPrefsDemoClass stats = new SecureplayerPrefsDemoClass();
	        // The constructor already loads from key "name". That loaded copy is ignored here,
	        // because Save writes the separately built stats object.
	        SecureDataManager<SecureplayerPrefsDemoClass> dataManager = new SecureDataManager<SecureplayerPrefsDemoClass>("name");
	        stats.incremental = true;
	        stats.playID = "tester";
	        stats.type = 10;
	        dataManager.Save(stats);
	        
	        
	        
	        // A fresh manager reads key "name" back in its constructor, so Get returns what the
	        // Save above stored: true, 10, "tester".
	        SecureDataManager<SecureplayerPrefsDemoClass> loadedDataManager = new SecureDataManager<SecureplayerPrefsDemoClass>("name");
	        stats = loadedDataManager.Get();
	        Debug.Log(stats.incremental);
	        Debug.Log(stats.type);
	        Debug.Log(stats.playID);




	}
}


[System.Serializable]
public class SecureplayerPrefsDemoClass
{
	/// <summary>
	/// XmlSerializer needs this public parameterless constructor. SecureDataManager also uses it
	/// through new T() when the key is absent, giving "", 0 and false.
	/// </summary>
	public SecureplayerPrefsDemoClass()
	{
		this.playID = string.Empty;
		this.type = 0;
		this.incremental = false;
	}

	public string playID { get; set; }
	public int type { get; set; }
	public bool incremental { get; set; }
}
