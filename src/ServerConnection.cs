/*
 * Runs one HTTP request on a coroutine and hands a successful response to readingData. Subclasses
 * add POST fields through setWWWFormField and parse results in readingData. After the response,
 * the hosting object destroys itself: always for GET, and for POST only when auto_destroy_obj is
 * set.
 */
using UnityEngine;
using System.Collections;

public class ServerConnection : MonoBehaviour {
	public static ServerConnection instance = new ServerConnection();
	
	public bool auto_destroy_obj = true;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Returns true for carrier data or a local network and false when unreachable or for any other
	/// state.
	/// </summary>
	public bool connectCheck() {
		if(Application.internetReachability == NetworkReachability.NotReachable ) {
			GlobalFunctions.Log("NotReachable conect NO");
			return false;
		} else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ) {
			GlobalFunctions.Log("ReachableViaCarrierDataNetwork conect YES");
			return true;
		} else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ) {
			GlobalFunctions.Log("ReachableViaLocalAreaNetwork conect YES");
			return true;
		}
		
		return false;
	}
	
	public void PostConnection(string url){
		if(url == null) return;
		
		StartCoroutine(postConnect(url));
	}
	
	private IEnumerator postConnect(string url) {
		WWWForm wwwForm = new WWWForm();
		
		// The form fields must be filled before the WWW object is built, because the request is
		// sent as soon as it is created.
		setWWWFormField(wwwForm);
		
		WWW www = new WWW(url, wwwForm);

		yield return www;
		
		if( www.error != null) 
		{
			GlobalFunctions.Log("WWW Error: " + www.error);
		} else 
		{
			GlobalFunctions.Log("WWW Ok!: " + www.text);
			
			readingData(www);
		}
		
		// Disposed whether the request failed or succeeded.
		www.Dispose();
		
		if( auto_destroy_obj )
			Destroy(gameObject);
	}
	
	public virtual void setWWWFormField(WWWForm wwwForm) {}
	
	public void Connection(string url){
		
		if(url == null) return;
		StartCoroutine(connect(url));
	}
	
	private IEnumerator connect(string url) {
		WWW www = new WWW(url);
		
		yield return www;
		
		if( www.error != null) {
			GlobalFunctions.Log("WWW Error: " + www.error);
		} else {
			GlobalFunctions.Log("WWW Ok!: " + www.text);
			readingData(www);
		}
		
		www.Dispose();
		
		// GET requests always destroy their object, whatever auto_destroy_obj is set to.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Called only when the request reported no error.
	/// </summary>
	public virtual void readingData(WWW www){
		
	}
	
}
