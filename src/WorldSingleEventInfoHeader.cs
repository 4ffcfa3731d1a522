/*
 * Reads a single event's notice ID and, when an asset bundle block is present, the banner image's
 * path, URL and version, then starts downloading the image at once.
 */
using UnityEngine;
using System.IO;

public class WorldSingleEventInfoHeader
{
	public WorldSingleEventInfoHeader(JSONObject _json)
	{
		m_informationId = _json.GetInt("informationId", 0);

		JSONObject jsonAssetBundle = _json.GetJSONObject("assetbundle");
		if (jsonAssetBundle != null && !jsonAssetBundle.IsNull)
		{
			m_imagePath = jsonAssetBundle.GetString("assetbundlePath", string.Empty);
			m_imageUrl = jsonAssetBundle.GetString("accessPath", string.Empty);
			m_imageVersion = jsonAssetBundle.GetInt("version", 0);
			
			// The save ID is the file name without extension plus the version; for example,
			// banner.png at version 3 gives banner3. Without an assetbundle block the image fields
			// stay null and nothing is downloaded.
			m_imageSaveId = Path.GetFileNameWithoutExtension(ImagePath) + ImageVersion.ToString();

			DownloadManager.Instance.StartDownloadRawImage(ImagePath, ImageUrl, ImageSaveId);
		}
	}

	/// <summary>
	/// お知らせID
	/// </summary>
	private int m_informationId;
	public int InformationId
	{
		get {
			return m_informationId;
		}
	}

	/// <summary>
	///  画像のパス
	/// </summary>
	private string m_imagePath;
	
	public string ImagePath
	{
		get {
			return m_imagePath;
		}
	}

	private string m_imageUrl;
	public string ImageUrl
	{
		get {
			return m_imageUrl;
		}
	}
	
	private string m_imageSaveId;
	public string ImageSaveId
	{
		get {
			return m_imageSaveId;
		}
	}

	/// <summary>
	/// 単イベント用の画像バージョン
	/// </summary>
	private int m_imageVersion = 0;
	public int ImageVersion
	{
		get {
			return m_imageVersion;
		}
	}


}
