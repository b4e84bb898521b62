/*
 * Queues WWW requests and polls them each frame, calling each request's callback once it completes
 * and then dropping it. Get sends headers and Put sends form fields. The Parse helpers prefix the
 * configured server URL and add the Parse application and REST key headers.
 */
using UnityEngine;
using System.Collections.Generic;

public class RENVEVIANetworking : MonoBehaviour {

	public class Result {
		public WWW 		www;
		public System.Action<WWW>	callback;
	}

	static RENVEVIANetworking		s_inst;

	List<Result>				 netAction;
	string baseURL = Config.GetString("ParseServerURL", "http://127.0.0.1:1337/1").Value;
			
	string RESTAPIKey = "YOUR_PARSE_REST_API_KEY";
	string applicationId = "YOUR_PARSE_APPLICATION_ID";

	public static RENVEVIANetworking Instance {
		get { return s_inst; }
	}

	public void Put( string url, Dictionary<string,object> header = null, System.Action<WWW> callback = null ) 
	{
		WWWForm  form = new WWWForm();
		if ( header != null ) {
			foreach ( KeyValuePair<string,object> pair in header )
			{
				// Only string and int values are sent; values of any other type are skipped.
				if ( pair.Value is string )
					form.AddField( pair.Key, pair.Value as string );
				if ( pair.Value != null && pair.Value is int )
					form.AddField( pair.Key, (int)pair.Value );
			}
		}
		// WWW issues a POST when given a form.
		WWW com = new WWW(url, form);
		Result res = new Result();
		res.www = com;
		res.callback = callback;
		netAction.Add(res);
	}
		
			
	public void Get( string url, Dictionary<string,object> header = null, System.Action<WWW> callback = null ) 
	{
			
		Dictionary<string,string> headers = new Dictionary<string,string>();
		if ( header != null ) {
			foreach ( KeyValuePair<string,object> pair in header )
			{
				if ( pair.Value is string )
					headers[pair.Key] = pair.Value as string;
				if ( pair.Value != null && pair.Value is int )
					headers[pair.Key] = ((int)pair.Value).ToString();
			}
		}
		// Only the part before '?' is logged, so a query such as the login credentials stays out
		// of the log.
		Debug.Log( "Make URL Request: " + (url != null ? url.Split('?')[0] : url) );
		WWW com = new WWW(url, null, headers);
		Result res = new Result();
		res.www = com;
		res.callback = callback;
		netAction.Add(res);
	}
	public void ParseGetRequest ( string url, System.Action<WWW> callback )
	{
		url = baseURL + url;
		Dictionary<string,object> headers = new Dictionary<string,object>();
		headers.Add("X-Parse-Application-Id",applicationId);
		headers.Add("X-Parse-REST-API-Key",RESTAPIKey);
		headers.Add("Content-Type","application/json");

		Get(url, headers, callback );
	}

	public void ParseAuthenticate ( string username, string password, System.Action<WWW> callback )
	{
		// Credentials are URL-encoded into the query string of the login request.
		string p = "username=" + HTTP.URL.Encode( username ) 
			+ "&password=" + HTTP.URL.Encode( password );
		
		ParseGetRequest("/login?" + p, callback);
	}

	void Start()
	{
		// netAction is created here, so Put and Get must not run before Start.
		netAction = new List<Result> ();
		DontDestroyOnLoad ( gameObject );
		s_inst = this;
	}
		
	void Update () {
			
		int i = 0;
		while (i < netAction.Count) {

			if (netAction [i].www.isDone) {
				if (netAction[i].callback != null)
					netAction[i].callback(netAction[i].www);
				// Removal shifts later entries down, so i advances only when nothing was removed.
				// With three entries and the first one done, the next check is the former second
				// entry, now at index 0.
				netAction.RemoveAt(i);
			} else {
				++i;	
			}
		}
	}
}
