/*
 * Wraps Facebook calls for app requests, request cleanup, friend-list loading, picture assignment,
 * feed sharing and a word check, and most results are only logged. Instance members start
 * coroutines, so they need a component: the Instance getter creates one the first time it is read,
 * on a GameObject that persists across scenes, while the static coroutines take a MonoBehaviour to
 * run on. Friend loading decrypts the stored uuid, posts through NpOAuthController, reads
 * resData["040101"] into a friend list and can start one picture download per GameObject. The
 * sharing paths log in first when needed and post the feed only if the login callback finds the
 * user logged in.
 */
using System.Text;
using Facebook;
using System;
using System.Security;
using JsonFx.Json;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using MiniJSON;

public class FacebookAPIController : MonoBehaviour {

	static FacebookDelegate uploadCallback;
	static FacebookDelegate StaminaGetCallback;
	static FacebookDelegate SendRequestCallback;
	static FacebookDelegate GetFBIDCallback;

	/// <summary>
	/// The lock around the null check means two threads reading Instance at once still create only
	/// one GameObject and component.
	/// </summary>
	private static  FacebookAPIController s_instance = null;
	private static  readonly System.Object m_lock = new System.Object();
	public static FacebookAPIController Instance
	{
		get {
			lock(m_lock){

				if (s_instance == null)
				{
					var goFBObject = new GameObject("FB_API_CONTROLLER");
					// Keeps the component alive across scene loads, so coroutines started on it
					// are not stopped by a scene change.
					DontDestroyOnLoad(goFBObject);
					s_instance = goFBObject.AddComponent<FacebookAPIController>();
				}

				return s_instance;
			}
		}
	}

	public static void GetFBNameForId(string Id,Action<string> action)
	{
		FB.API ("" + Id + "/name", HttpMethod.POST, (r) => {

			NativeDebug.Log("Result: " + r.Text);

			// The raw response text, not a parsed name, is what the action receives.
			action(r.Text); 
		});
	}

	public static void GetPlayerFBName(Action<string> action)
	{
		GetFBNameForId(FB.UserId,action);
	}

	public static void SendObjectRequest( string toId ,  string objectId , OGActionType actionType)
	{
		string[] arrayIds = new string[1];

		NativeDebug.Log ("Begin send request");

		// Returns without sending anything when either id is empty or the action type is null; the
		// one-element array holds the single recipient.
		if (string.IsNullOrEmpty(toId) || string.IsNullOrEmpty(objectId) || actionType == null) { return; }

		arrayIds[0] = toId;

		// The response only reaches appRequestCallback, which logs it.
		FB.AppRequest ("Stamina", actionType, objectId, arrayIds, "life", "Stamina!",appRequestCallback);

		NativeDebug.Log ("REQUEST sent! (SendObjectRequest)");
	}

	public static void RequestObject(string objectId, int maxRecipients){
		
		// An empty objectId returns before any request is made.
		if (string.IsNullOrEmpty(objectId)) { return; }

		FB.AppRequest ("Stamina", OGActionType.AskFor, objectId,null,null,maxRecipients, "life", "I want some stamina!",appRequestCallback);

	}
		
	public static void CheckForStaminaGift()
	{
		Dictionary<string,string> dict = new Dictionary<string,string>();

		FB.API ("me/objects/grotamatest:stamina", HttpMethod.GET, (r) => {
			NativeDebug.Log("Result of CheckForStaminaGift: " + r.Text);

            try
            {
			
			var data_dict = JsonReader.Deserialize<Dictionary<string, object>>(r.Text);
			// A missing "data" key or a value that is not an array of dictionaries throws here,
			// and the catch below logs it; the built list is only counted.
			var dataArray = (Dictionary<string, object>[]) data_dict["data"];
			var dictList = new List<Dictionary<string, object>>(dataArray);

			List<FBObject> objlist = FBObject.CreateFBObjects (dictList);

			NativeDebug.Log("FBOBJECT LIST SIZE = " + objlist.Count);

            }
            catch (System.SystemException exe)
            {
            NativeDebug.Log("EXCEPTION CAUGHT GETTING FB OBJECT LIST " + exe.Message);
            }

		}, dict);

	}

	public static void ViewUserRequests()
	{
		FB.API("me/apprequests?fields=id,application,to,from,data,message,action_type,object,created_time&access_token=" + FB.AccessToken, HttpMethod.GET, result =>	{
            try
            {
			
			NativeDebug.Log("Result of ViewRecievedRequests, checking for requests sent to me !: " + result.Text);

			var data_dict = JsonReader.Deserialize<Dictionary<string, object>>(result.Text);
			var dict_array = (Dictionary<string, object>[]) data_dict["data"];
				
			System.Collections.Generic.List<FBUserObjectData> objectData = FBUserObjectData.CreateFBUserObjectDataList(dict_array);

			NativeDebug.Log("DATA OBJECT LIST SIZE " + objectData.Count);

			// Entries without an id are logged and skipped; only entries that have an id are
			// deleted.
			if(objectData != null && objectData.Count > 0 ){
				foreach(FBUserObjectData dataObject in objectData){

					if(!string.IsNullOrEmpty(dataObject.id)){
						// Each deletion is its own call with its own logging callback, and nothing
						// here waits for them.
						DeleteRequest(dataObject.id);
					}
					else{
						NativeDebug.Log("REQUEST HAS NO OBJECT ID; NOT OBJECT");
					}

				}

			}
            }
            catch (System.SystemException exe)
            {
            NativeDebug.Log("EXCEPTION CAUGHT GETTING FB OBJECT LIST " + exe.Message);
        }

		});
	}

	public static void DeleteRequest(string requestId)
	{
		// The request id forms the whole graph path, and the reply is only logged.
		FB.API("/" + requestId + "?access_token=" + FB.AccessToken, HttpMethod.DELETE, result => { 

			NativeDebug.Log("DELETE REQUEST WITH ID " + requestId + ", " + result.Text);
			
		});
	}

	public static void CreateStaminaObj()
	{
		Dictionary<string,string> dict = new Dictionary<string,string>();

		dict.Add("app_id", FB.AppId);
		dict.Add("type", "grotamatest:stamina");
		dict.Add("url", "http://samples.ogp.me/1446751942242571");
		dict.Add("title", "Sample Stamina");
		dict.Add("image", "https://fbstatic-a.akamaihd.net/images/devsite/attachment_blank.png");
		dict.Add("description", "");

		string serial = Json.Serialize(dict);

		NativeDebug.Log("dictionary string is " + serial);

		// The fields are serialized to JSON first, then the same dictionary is cleared and reused,
		// so the request sends a single "object" field that holds that JSON string.
		dict.Clear();
		dict.Add("object", serial);

		    FB.API ("/me/objects/grotamatest:stamina", HttpMethod.POST, (r) => {
			NativeDebug.Log("Result of object creation : " + r.Text);

			if (r.Text != null) {
				var data_dict = JsonReader.Deserialize<Dictionary<string, object>>(r.Text);

				// There is no catch in this callback, so a reply without an "id" key throws here.
				var objectId = data_dict["id"].ToString();

				NativeDebug.Log("object id is " + objectId);

				string recipientID = "100000000000000";
					
				// The new object's id goes straight into an AskFor request to the fixed recipient
				// id.
				FacebookAPIController.SendObjectRequest(recipientID,objectId,OGActionType.AskFor);
			}
		}, dict);
	}

	/// <summary>
	/// Coroutine that passes the parsed JSON reply to callback, or null when the body is empty or
	/// fails to parse; callback may be null.
	/// </summary>
	public static IEnumerator CreateObject(Action<Dictionary<string, object>> callback){
		string url_grotama_test = string.Format("https://graph.facebook.com/me/objects/grotamatest:stamina?access_token=" + FB.AccessToken + "&method=POST&object=%7B%22app_id%22%3AYOUR_APP_ID%2C%22type%22%3A%22%5C%22grotamatest%3Astamina%5C%22%22%2C%22url%22%3A%22%5C%22http%3A%5C%2F%5C%2Fsamples.ogp.me%5C%2F1446751942242571%5C%22%22%2C%22title%22%3A%22%5C%22Sample+Stamina%5C%22%22%2C%22image%22%3A%22%5C%22https%3A%5C%2F%5C%2Ffbstatic-a.akamaihd.net%5C%2Fimages%5C%2Fdevsite%5C%2Fattachment_blank.png%5C%22%22%2C%22description%22%3A%22%5C%22%5C%22%22%7D");
		
		HTTP.Request req = new HTTP.Request ("POST", url_grotama_test);
		req.Send (10000, 7000, 15000);
		// Yields once per frame until the request reports completion.
		while(!req.isDone){yield return new WaitForEndOfFrame();}

		string tmp =  req.response.Text;
		NativeDebug.Log ("TEXT OF OBJ (CreateObject function) IS " + tmp);

		if (string.IsNullOrEmpty(req.response.Text)){
			NativeDebug.Log ("Create object reply : empty or null");
			if(callback!=null){callback(null);}
		}
		else {
			NativeDebug.Log ("Create object reply : NOT null");
			try{var dict = JsonReader.Deserialize<Dictionary<string, object>>(req.response.Text);if(callback!=null){callback(dict);}}
			catch(Exception){if(callback!=null){callback(null);}}
		}
	}

	/// <summary>
	/// Shared by every app request sent from here; it ignores a null result and otherwise only logs
	/// the text.
	/// </summary>
	private static void appRequestCallback(FBResult result)
	{
		NativeDebug.Log ("appRequestCallback");
		
		if (result != null)
		{
			NativeDebug.Log ("REQUEST REPSONSE TEXT IS " + result.Text);
		}
	}

	// GETS INFORMATION ABOUT OBJECT
	public static void GetObjectData()
	{
		Dictionary<string,string> dict = new Dictionary<string,string>();
		string objectName = "me/objects/jp_co_sellevik_grotama:stamina";


		FB.API (objectName, HttpMethod.GET, (r) => {
			NativeDebug.Log("Result: " + r.Text);

		}, dict);
	}

	/// <summary>
	/// Returns false and starts nothing for an empty id, a null object or a non-positive size; true
	/// only means the download coroutine was started on this component. Example: id "42" at 64 by
	/// 64 gives "/42/picture?g&amp;width=64&amp;height=64&amp;redirect=false".
	/// </summary>
	public  bool AssignImage(string id, GameObject gameObj, int width = 128, int height = 128)
	{
		bool resp = true;

		if(string.IsNullOrEmpty(id)||gameObj==null )
		{
			resp = false;
		} 
		else if ((width<=0)||(height<=0)){
			resp = false;
		}
		else{
		var fi = new GrotamaFriendInfo ();
		fi.FbPictureURL = string.Format ("/{0}/picture?g&width={1}&height={2}&redirect=false", id, width, height);

		StartCoroutine (fi.DownloadPicture (this, fi.FbPictureURL, gameObj));
		}

		return resp;
	}

	public  void RequestFriendAvatars(List<GameObject> goList){

		Debug.Log ("textlist null ? " + (goList == null));
		// A null list only produces the debug line; nothing is loaded.
		if(goList==null){

		}
		else{
		StartCoroutine ( LoadFriendsWithGameObjects(goList));
		}


	}

	public static bool RequestJoinGame(string message, string title)
	{
		bool resp = true;
		// Returns false for an empty message or title; true only means the request was issued.
		if(string.IsNullOrEmpty(message) || string.IsNullOrEmpty(title)){
			resp = false;
		}
		else{
			string temp = title;

			FB.AppRequest(message, null, null, null,100, "", temp, appRequestCallback);
		}
		return resp;
	}

	#region private_methods

	private IEnumerator LoadFriendsWithGameObjects(List<GameObject> goList){
		string url = NpAddrController.FACEBOOK_FRIEND_LIST;
		// The uuid in PlayerPrefs is stored encrypted and is decrypted with NpAesController before
		// it is sent.
		string uuid = NpAesController.DecryptRJ256(PlayerPrefs.GetString("uuid"));
		
		NativeDebug.Log("TRYING TO GET FRIEND LIST");
		Dictionary<string, object> dict_param = new Dictionary<string, object>();
		dict_param ["x_uuid"] = uuid;
		
		Dictionary<string, object> dict_act = new Dictionary<string, object> ();
		// Both activity keys are requested, but only the "040101" entry of resData is read below.
		dict_act ["040001"] = 0;
		dict_act["040101"] = 0;

		dict_param ["activityList"] = Json.Serialize(dict_act);

		NpWWWPlus www = NpOAuthController.WWWPlusThroughOAuth(url, dict_param);
		// Waits for the send coroutine to finish before error or text is read.
		yield return StartCoroutine(www.send());

		if (www.error != null)
		{
			NativeDebug.Log("ERROR IN TEXT " + www.error);

		}
		else{

			NativeDebug.Log ("FRIEND LIST TEXT " + www.text);

			try{

				// Any missing key or failed cast in the nested reply is caught and logged, and in
				// that case no pictures are assigned.
				var dictResponse = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
			
			if(dictResponse != null) {

						Dictionary<string,object> resp  = (Dictionary<string,object>)dictResponse["resData"];

						Dictionary<string,object> subresp = (Dictionary<string,object>)resp["040101"];

						var flst = FriendDeserializer.CreateFriendList(subresp);

						FriendDeserializer.GetDictionaryFromFriendObjects(flst);

						if((goList!=null)&&(goList.Count>0))

						{

							int max  =flst.Count;

								for (int i = 0; i< max ; i++)
								{

							// Friend i is paired with GameObject i, so surplus friends or surplus
							// objects get no assignment. Example: 5 friends and 3 objects assign
							// the first 3.
							if (i < goList.Count)
										{
										FacebookFriendHolder fbfh = flst[i];

										Debug.Log("ASSIGNING IMAGE NOW! " + goList[i].name);

										AssignImage(fbfh.userId, goList [i], 128, 128);
										}

								}
						
						}
						
						Debug.Log("FB FRIEND LIST SIZE IS " + flst.Count);
						}
					
		}
			catch(Exception e) {
				NativeDebug.Log("Exception :: "+e.ToString());
			}

		}

	}

	/// <summary>
	/// Sends the same request and does the same parsing as LoadFriendsWithGameObjects, but assigns
	/// no pictures.
	/// </summary>
	private IEnumerator LoadFriends(){
		string url = NpAddrController.FACEBOOK_FRIEND_LIST;
		string uuid = NpAesController.DecryptRJ256(PlayerPrefs.GetString("uuid"));
		
		NativeDebug.Log("TRYING TO GET FRIEND LIST ............");
		Dictionary<string, object> dict_param = new Dictionary<string, object>();
		dict_param ["x_uuid"] = uuid;
		
		Dictionary<string, object> dict_act = new Dictionary<string, object> ();
		dict_act ["040001"] = 0;
		dict_act["040101"] = 0;

		
		dict_param ["activityList"] = Json.Serialize(dict_act);

		NpWWWPlus www = NpOAuthController.WWWPlusThroughOAuth(url, dict_param);
		yield return StartCoroutine(www.send());

		if (www.error != null)
		{
			NativeDebug.Log("ERROR IN TEXT " + www.error);
			
		}
		else{
			
			NativeDebug.Log ("FRIEND LIST TEXT " + www.text);
			
			try{
				
				var dictResponse = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
				
				if(dictResponse != null) {
					
					Dictionary<string,object> resp  = (Dictionary<string,object>)dictResponse["resData"];

					Dictionary<string,object> subresp = (Dictionary<string,object>)resp["040101"];

					var flst = FriendDeserializer.CreateFriendList(subresp);

					// A null friend list skips the conversion step.
					if(flst!=null)
					{
						FriendDeserializer.GetDictionaryFromFriendObjects(flst);

					}
				}
			}
			catch(Exception e) {
				NativeDebug.Log("Exception :: "+e.ToString());
			}
			
		}
		
	}

	/// <summary>
	/// Always returns true; the dictionary arrives later through callback, which runs only if the
	/// download has no error and its text is not null. The coroutine runs on the given
	/// MonoBehaviour, so destroying that object stops it.
	/// </summary>
	public static bool GetFriendList(MonoBehaviour monoBehaviour, Action<Dictionary<string, object>> callback)
	{
		var userId = FB.UserId;


		var accessToken = FB.AccessToken;

		var url = "https://graph.facebook.com/" + userId + "/friends/?access_token=" + accessToken;

		// The log line leaves out the access token that the real URL carries.
		NativeDebug.Log ("URL IS https://graph.facebook.com/" + userId + "/friends/");

		monoBehaviour.StartCoroutine(GetFriends(url, callback));
		return true;
	}



	private static IEnumerator GetFriends(string url, Action<Dictionary<string, object>> callback)
	{
		var www = new WWW(url);    
		yield return www;    

		if (www.error != null) { 
			NativeDebug.Log("ERROR " + www.error); 
			
			yield break;     
		} 

		NativeDebug.Log ("text is " + www.text);

		if (www.text != null) {
			// This parse is not inside a try, so malformed text ends the coroutine before callback
			// runs.
			var dict = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
			callback(dict);

		}

	}

	public  IEnumerator GetFriendsProfilePics(){

		yield return 1;
	}


	#endregion

	public  void SendFeed(string caption,string pictureLinkUrl,string linkName)
	{
		string textmessage = caption;

		// The link carries the user id as challenge_brag, or "guest" when the user is not logged
		// in; no result callback is given.
		FB.Feed (string.Empty, "http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest"), linkName, textmessage, string.Empty, pictureLinkUrl, string.Empty, string.Empty, string.Empty, string.Empty, null, null);

	}

	static void DefaultCallback(FBResult response)
	{
		Debug.Log(response.Text);
	}

	/// <summary>
	/// When the user is logged out, the share goes through FB.Init, SetInit, FB.Login and
	/// LoginCallback, which posts only if the login left the user logged in.
	/// </summary>
	public static void FinishLevelShare()
	{
		if (FB.IsLoggedIn)
		{
			Feed();
		}
		else
		{
			FB.Init(SetInit,null);
		}
	}

	private static void SetInit()
	{
		FB.Login("public_profile,user_friends,email,publish_actions", LoginCallback);
	}

	private static void LoginCallback(FBResult result)
	{
		if (FB.IsLoggedIn)
		{
			Feed();
		}
	}

	public  void InitAndLogin()
	{
		// Starts the same chain as FinishLevelShare, so a successful login here also posts the
		// fixed level feed through LoginCallback.
		FB.Init(SetInit,null);
	}

	/// <summary>
	/// Both branches post the same feed. The lambdas capture the arguments so they are still
	/// available when the login completes.
	/// </summary>
	public static void LoginAndShare(string link,string linkName,string linkDescription,string linkCaption,string picUrl)
	{
		if(FB.IsLoggedIn){
			FB.Feed(
				string.Empty,
				link,
				linkName,
				linkCaption,
				linkDescription,
				picUrl,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				null,
				DefaultCallback);
			
		}
		else
		{
			FB.Init(()=>{
				FB.Login("public_profile,user_friends,email,publish_actions", (FBResult result)=>{
					if (FB.IsLoggedIn)
					{
						FB.Feed(
							string.Empty,
							link,
							linkName,
							linkCaption,
							linkDescription,
							picUrl,
							string.Empty,
							string.Empty,
							string.Empty,
							string.Empty,
							null,
							DefaultCallback);
					}
				});	
			},null);
		}
	}

	public static void FeedByAPi(string message,string mesgUrl,string picUrl,string title)
	{
		var data = new Dictionary<string, string>();
		data["message"] = message;
		data["title"] = title;
		data["link"] = mesgUrl;
		// "picture" is set only for a non-empty picUrl.
		if(picUrl!=null && picUrl.Length > 0){
			data["picture"] = picUrl;
		}
		// Always calls FB.Login first, even if the user is already logged in, and posts only if
		// the user is logged in afterwards; the result goes to fbcallback.
		FB.Login("public_profile,user_friends,email,publish_actions", (FBResult result)=>{
			if (FB.IsLoggedIn)
			{
				FB.Feed(
					string.Empty,
					mesgUrl,
					title,
					message,
					string.Empty,
					picUrl,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					null,
					fbcallback);
			}
		});	
     }

	static void fbcallback(FBResult res){
		if(res!=null){
			Debug.Log("result " + res.Text);
		}
	}
	/// <summary>
	/// Fixed level-completion post used by FinishLevelShare and LoginCallback.
	/// </summary>
	static void Feed()
	{
		FB.Feed(
			string.Empty,
			"www.sellevik.co.jp",
			"Grotama!",
			"I completed level xxx",
			"Level xxx completed.",
			"http://www.sellevik.co.jp/picture.jpeg",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			null,
			DefaultCallback);
	}

	#region check_NG_word
	public void CheckNGWord(string word)
	{
		// No callback is passed, so the result of the check is thrown away.
		StartCoroutine(IsNGCheckOK(this, word, null));
	}
	/// <summary>
	/// Reports true only when the reply parses and has result equal to 1 and isNg equal to 0; a
	/// network error, a parse failure, a missing key or any other value reports false. Example:
	/// {"result":1,"isNg":1} gives false.
	/// </summary>
	public static IEnumerator IsNGCheckOK(MonoBehaviour monoBehaviour, string word, Action<bool> callback)
	{
		// A null callback becomes a no-op, so the exits below can call it without checks.
		if (callback == null) { callback = delegate { }; }
		string url = string.Empty;
		
		WWWForm postData = new WWWForm();
		postData.AddField("word", word); 
		
		NpWWWPlus www = new NpWWWPlus(url, postData);
		yield return monoBehaviour.StartCoroutine(www.send());
		if (www.error != null){
			callback(false);
			yield break;
		}
		
		Dictionary<string, object> res=null;
		try {
			res = JsonReader.Deserialize<Dictionary<string, object>>(www.text);
		}catch(Exception e){
			if (Debug.isDebugBuild) {
				NativeDebug.Log("Exception in NG word check " + e);
			}
			callback(false);
			yield break;
		}
		if (!res.ContainsKey("result") || (int)res["result"] != 1){
			callback(false);
			yield break;
		}
		
		if (!res.ContainsKey("isNg") || (int)res["isNg"] != 0){
			callback(false);
			yield break;
		}
		
		callback(true);
	}
	#endregion
}
