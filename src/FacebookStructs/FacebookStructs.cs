/*
 * Defines friend records built from deserialized JSON dictionaries. IFriendInfo reads the Facebook
 * id, nickname and picture address through import. GrotamaFriendInfo extends import with friend,
 * area and stage ids, reads rank and charms separately through importRanking, and downloads the
 * profile picture into a texture with coroutines run on a MonoBehaviour the caller supplies. Keys
 * absent from a dictionary leave their fields unchanged, so repeated imports merge values rather
 * than replace them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

//! MiniJSONのデシリアライズの結果，サポートされているのは基本的に下記のみ(確認済み)
/*!
    long, double, bool
    Dictionary<string, object>
    object[]
 */
namespace FacebookStructs 
{
  public class IFriendInfo {
    // friend fb info
    protected Int64 fb_user_id_;
    protected string fb_nickname_;
    protected string fb_picture_url_;

    //! コンストラクタ
    public IFriendInfo()
    {
      // The parameterless constructor starts the strings empty; the dictionary constructor skips
      // this, so keys it lacks leave fields at 0 or null.
      fb_user_id_     = 0;
      fb_nickname_    = string.Empty;
      fb_picture_url_ = string.Empty;
    }


    //! コンストラクタ
    public IFriendInfo(Dictionary<string, object> dict)
    {
      import(dict);
    }


    //! アクセサ
    public Int64 FbUserId {
      get {
        return fb_user_id_;
      }
    }
    public string FbNickname {
      get {
        return fb_nickname_;
      }
    }
    public string FbPictureURL {
      get {
        return fb_picture_url_;
      }
      set {
        fb_picture_url_ = value;
      }
    }

    //! 移行先のデータが持っているParameter
    public virtual void import(Dictionary<string, object> dict)
    {
      object outobj;

      // Convert.ToInt64 accepts the long or double values the deserializer produces; a missing key
      // keeps the previous id.
      if (true == dict.TryGetValue("fb_user_id", out outobj)) {
        fb_user_id_ = Convert.ToInt64(outobj);
      }
      else {
        // 移行先は必ずfb_user_idを取得しなければならない
      }

      if (true == dict.TryGetValue("fb_nickname", out outobj)) {
        fb_nickname_ = Convert.ToString(outobj); 
      }
      else {
      }

      if (true == dict.TryGetValue("fb_user_picture", out outobj)) {
        fb_picture_url_ = Convert.ToString(outobj);
      }
      else {
      }
    }

    public virtual void Dump()
    {
    }
  }
}


//! FacebookユーザーのGrotamaContents一味っぽい情報を扱います．
//! なので，幾つか気持ちが悪い表現があります．
public class GrotamaFriendInfo : FacebookStructs.IFriendInfo {

	private bool is_me_;


	//! フレンド情報は全てもらってるはず？
	private int friend_id_;
	private Texture2D texture_;
	private int image_width_;
	private int image_height_;

	//現エリア
	private int current_area_;

	//現ステージ
	private int current_stage_;

	//ランキング
	private int ranking_;

	//魅力点
	private int charms_;


	public GrotamaFriendInfo()
	{
	}


  /// <summary>
  /// Set by requestDownloadPicture; func_pictureDownload stops early while it is null.
  /// </summary>
  MonoBehaviour coroutineObject_;

  public bool IsMe {
    get {
      return is_me_;
    }
  }
  public int FriendId {
    get {
      return friend_id_;
    }
  }
  public Texture2D Texture {
    get {
      return texture_;
    }
  }
  public int ImageWidth {
    get {
      return image_width_;
    }
  }
  public int ImageHeight {
    get {
      return image_height_;
    }
  }

  public int Ranking {
  	get {
  		return ranking_;
  	}
  }

  public int Charms {
  	get {
  		return charms_;
  	}
  }

  public int CurrentArea {
  	get {
  		return current_area_;
  	}
  }

  public int CurrentStage {
  	get {
  		return current_stage_;
  	}
  }

  public void requestDownloadPicture(MonoBehaviour coroutine_manager, System.Action<Dictionary<string, object>> callback=null, GameObject go=null)
  {
  	// An empty picture address returns without starting the download, so the callback is never
  	// called.
  	if (string.IsNullOrEmpty(fb_picture_url_)) {
  		return;
  	}

    coroutineObject_ = coroutine_manager;
    coroutine_manager.StartCoroutine(func_pictureDownload(go, callback));
  }


  //! ピクチャーのダウンロード
  public IEnumerator func_pictureDownload(GameObject go, Action<Dictionary<string, object>> callback=null)
  {
    yield return new WaitForEndOfFrame();


    Dictionary<string, object> response = new Dictionary<string, object>();

    // Reads the image size from the address's query: for example "pic?width=100&height=50" splits
    // into "pic", "width=100" and "height=50", giving 100 and 50. Other parts are ignored, and an
    // absent value keeps the previous size.
    char[] delimiterChars = new char[]{'?','&'};
    string[] split_text = fb_picture_url_.Split(delimiterChars); 
    foreach (var text in split_text) {
      if (text.IndexOf("width=") == 0) {
        image_width_ = Convert.ToInt32(text.Substring(6));
      }
      if (text.IndexOf("height=") == 0) {
        image_height_ = Convert.ToInt32(text.Substring(7));
      }
    }



    // Starting this coroutine directly, without requestDownloadPicture, ends here with no
    // callback.
    if (null == coroutineObject_) {
      yield break;
    }



    // The WWW is disposed when the using block ends; on success the texture is created at the
    // parsed size before the image is loaded into it.
    using (WWW getWWWTexture = new WWW (fb_picture_url_)) {
        yield return getWWWTexture;
        if (string.IsNullOrEmpty(getWWWTexture.error) == false) {
        response["result"] = false;
      } else {
         texture_ = new Texture2D (image_width_, image_height_, TextureFormat.ARGB32, false);
         getWWWTexture.LoadImageIntoTexture (texture_);

        response["result"] = true;
        response["texture"] = texture_;
        response["width"] = image_width_;
        response["height"] = image_height_;
      }
    }


    // The renderer receives texture_ even after a failed download, in which case it still holds
    // its earlier value.
    if (null != go) {
     go.renderer.material.mainTexture = texture_ as Texture;
    }

    // The response is delivered to the callback when one was given.
    if (null != callback) {
      callback(response);
    }
    response = null;
  }


  /// <summary>
  /// Nothing happens until the enumerator is iterated; it then issues the Graph API request and
  /// finishes at once, while the picture loads in a separate coroutine on monoBehaviour once the
  /// response yields a picture address.
  /// </summary>
  public IEnumerator DownloadPicture(MonoBehaviour monoBehaviour, string url, GameObject gameObject)
  {
    if (string.IsNullOrEmpty(url) || gameObject == null) {
      yield break;
    }

    Debug.Log("DOWNLOAD URL "+url);
    FB.API(url, Facebook.HttpMethod.GET, (FBResult result) => {
        if (result.Error != null) {
            return;
        }

        var pictureUrl = FBUtil.DeserializePictureURLString(result.Text);


        monoBehaviour.StartCoroutine(this.LoadPictureEnumerator(pictureUrl, gameObject));
    });
  }


  /// <summary>
  /// Same flow as the GameObject overload, but the loaded image is written into the given texture.
  /// </summary>
  public IEnumerator DownloadPicture(MonoBehaviour monoBehaviour, string url, Texture texture)
  {
    if (string.IsNullOrEmpty(url) || texture == null) {
      yield break;
    }

    Debug.Log("TEXTURE LOADING FROM URL "+url);
    FB.API(url, Facebook.HttpMethod.GET, (FBResult result) => {
        if (result.Error != null) {
            return;
        }

        var pictureUrl = FBUtil.DeserializePictureURLString(result.Text);


        monoBehaviour.StartCoroutine(this.LoadPictureEnumerator(pictureUrl, texture));
    });
  }


  private IEnumerator LoadPictureEnumerator(string url, GameObject go)
  {
    WWW www = new WWW(url);
    yield return www;

    if (www.texture != null) {
      go.renderer.material.mainTexture = www.texture;
    }
  }

  private IEnumerator LoadPictureEnumerator(string url, Texture tex)
  {
    WWW www = new WWW(url);
    yield return www;

    if (www.texture != null) {
      Debug.Log("SET HERE");
      // The image is loaded into the caller's texture when it is a Texture2D.
      Texture2D tex2d = tex as Texture2D;
      if (tex2d != null) {
        www.LoadImageIntoTexture(tex2d);
      }
    }
  }

    





  //! インポート
  public override void import(Dictionary<string, object> dict)
  {
    // Base fields are read first, then the texture and its size are cleared, so a picture must be
    // downloaded again after an import; rank and charms are left to importRanking.
    base.import(dict);

    //extra
    object outobj;
    if (true == dict.TryGetValue("friend_id", out outobj)) {
      friend_id_ = Convert.ToInt32(outobj);
    }

    if (true == dict.TryGetValue("current_area_id", out outobj)) {
      current_area_ = Convert.ToInt32(outobj);
    }

    if (true == dict.TryGetValue("current_stage_id", out outobj)) {
      current_stage_ = Convert.ToInt32(outobj);
    }

    texture_ = null;
    image_width_ = 0;
    image_height_ = 0;
  }

  public void importRanking(Dictionary<string, object> dict)
  {
    //extra
    object outobj;
    if (true == dict.TryGetValue("area_id", out outobj)) {
    }

    // The rank comes from the rownum key.
    if (true == dict.TryGetValue("rownum", out outobj)) {
      ranking_ = Convert.ToInt32(outobj);
    }

    if (true == dict.TryGetValue("charms", out outobj)) {
      charms_ = Convert.ToInt32(outobj);
    }
  }

  /// <summary>
  /// Applies import and then importRanking, so one dictionary refreshes every imported field and
  /// also clears the texture.
  /// </summary>
  public void reimportAll(Dictionary<string, object> dict)
  {
    import(dict);
    importRanking(dict);
  }

  public void SetIsMe(Int64 fbId)
  {
    // is_me_ is true only when the given id equals the imported Facebook id.
    is_me_ = fb_user_id_ == fbId;
  }

  public override void Dump()
  {
    base.Dump();
  }
}
