// Stand-in for the Facebook SDK for Unity (FB, FBResult, FBUtil and the Facebook namespace's
// delegates, enums and loaders): nobody is signed in to Facebook here. Init completes; Login, API,
// Feed and AppRequest answer their callbacks with an FBResult whose Error says so; no token is made.
using System.Collections.Generic;
using System.Text.Json;
using Facebook;

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);

	const string NotSignedIn = "not signed in to Facebook";

	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static string UserId
	{
		get { return string.Empty; }
	}

	public static string AccessToken
	{
		get { return string.Empty; }
	}

	public static string AppId
	{
		get { return string.Empty; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Refuse(callback);
	}

	public static void Logout()
	{
		// Nobody is signed in.
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Refuse(callback);
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Refuse(callback);
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		Refuse(callback);
	}

	public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data, string title, FacebookDelegate callback)
	{
		Refuse(callback);
	}

	public static void AppRequest(string message, OGActionType actionType, string objectId, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		Refuse(callback);
	}

	static void Refuse(FacebookDelegate callback)
	{
		if (callback != null) callback(new FBResult(string.Empty, NotSignedIn));
	}

	/// <summary>Base of the components that pick the SDK's native side on a device.</summary>
	public abstract class CompiledFacebookLoader
	{
		protected abstract IFacebook fb { get; }
	}

	/// <summary>Base of the components that load the SDK's web side by its class name.</summary>
	public abstract class RemoteFacebookLoader
	{
		protected abstract string className { get; }
	}
}

public static class FBUtil
{
	/// <summary>The picture address in a Graph API answer: data.url, or url.</summary>
	public static string DeserializePictureURLString(string response)
	{
		using (JsonDocument doc = JsonDocument.Parse(response))
		{
			JsonElement root = doc.RootElement;
			JsonElement data;
			if (root.TryGetProperty("data", out data)) root = data;
			JsonElement url;
			return root.TryGetProperty("url", out url) ? url.GetString() : null;
		}
	}
}

/// <summary>A Facebook friend of the game's friend list.</summary>
public class FacebookFriendHolder
{
	public string userId;
}

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		POST,
		GET,
		DELETE,
	}

	public enum OGActionType
	{
		AskFor,
	}

	public enum IfNotExist
	{
		AddNew,
	}

	public interface IFacebook
	{
	}

	/// <summary>The SDK's Android side.</summary>
	public class AndroidFacebook : IFacebook
	{
	}

	/// <summary>Hands out the one instance of each SDK component, made when first asked for.</summary>
	public static class FBComponentFactory
	{
		static readonly Dictionary<System.Type, object> components = new Dictionary<System.Type, object>();

		public static T GetComponent<T>(IfNotExist ifNotExist) where T : class, new()
		{
			object component;
			if (!components.TryGetValue(typeof(T), out component))
			{
				component = new T();
				components[typeof(T)] = component;
			}
			return (T)component;
		}
	}
}
