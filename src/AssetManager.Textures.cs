/*
 * Loads and caches the game's image textures. Each screen has a named bundle held as an
 * AssetBundleProfile; the default-bundle images (items, artifacts, gimmicks, weapon icons) and the
 * per-weapon bundles are read through LoadGameObject. A profile reads its textures from its own
 * bundle once OpenAssetBundle has run, and otherwise from a path-based load, keeping every texture
 * it finds in a name-keyed cache until ResetCache or CloseAssetBundle. Weapon images use a
 * separate per-instance cache keyed by the image name, plus the weapon bundles that stay open
 * until ReleaseWeaponBundles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// AssetManager のテクスチャ部分: 画面ごとの画像アセットバンドルと、アイテム・武器・アーティファクト等の画像.
/// </summary>
public partial class AssetManager
{
	#region asset bundle profiles

	/// <summary>
	/// 画像アセットバンドル1つ分(OutputPath + OutputName が保存パス以下のバンドルファイル).
	/// OutputName が空のものは画像1枚ごとのバンドル(OutputPath + 画像名).
	/// </summary>
	private class AssetBundleProfile : IAssetBundle
	{
		/// <summary>
		/// This is only set by OpenAssetBundle, and only when OutputName is non-empty. Per-image
		/// profiles always load through BundlePath instead.
		/// </summary>
		private AssetBundle m_bundle;
		/// <summary>
		/// Caches only textures that were found. A missing image is looked up again on every call.
		/// </summary>
		private Dictionary<string, Texture> m_textureCache = new Dictionary<string, Texture>();

		public AssetBundleProfile( string outputPath, string outputName )
		{
			OutputPath = outputPath;
			OutputName = outputName;
			// For a per-image profile this shows the folder, so "Images/EventBanners/" displays as
			// "Images/EventBanners".
			DisplayName = string.IsNullOrEmpty( outputName ) ? outputPath.TrimEnd( '/' ) : outputName;
			ReadPath = outputPath;
		}

		public string DisplayName { get; private set; }
		public string ReadPath { get; private set; }
		public string OutputPath { get; private set; }
		public string OutputName { get; private set; }
		public string FilterString { get { return string.Empty; } }
		public bool IsUncompressed { get { return false; } }
		public int Split { get { return 0; } }
		public bool IsRemoveExtension { get { return false; } }
		public bool UseZip { get { return false; } }
		public int ZipSplit { get { return 0; } }
		public bool UseBatchNumbers { get { return false; } }
		public bool UseFileNameInPath { get { return false; } }
		public bool SplitByFileName { get { return string.IsNullOrEmpty( OutputName ); } }
		public string OutputRegexFileName { get { return string.Empty; } }
		public bool ZipUseFileName { get { return false; } }
		public bool OverrideFileName { get { return false; } }
		public string[] FileList { get { return new string[0]; } }
		public bool[] FileList_IsUncompressed { get { return new bool[0]; } }
		public bool[] FileList_IsRemoveExtension { get { return new bool[0]; } }
		public bool[] FileList_IsCopyOnly { get { return new bool[0]; } }
		public Action PreProcess { get { return null; } }
		public bool UseResolution { get { return false; } }
		public List<string> FilterRegexString { get { return new List<string>(); } }

		private string BundlePath( string objName )
		{
			// "Images/PvP/" with "PvP" always gives "Images/PvP/PvP" whatever objName is.
			// EventBanners has no OutputName, so it gives "Images/EventBanners/" plus the image
			// name, meaning one bundle per image.
			return OutputPath + ( string.IsNullOrEmpty( OutputName ) ? objName : OutputName );
		}

		public T GetObject<T>( string objName, bool resetShaders ) where T : UnityEngine.Object
		{
			// If the open bundle lacks the object, or it was never opened, the method still tries
			// the path-based load below.
			if( !string.IsNullOrEmpty( OutputName ) && m_bundle != null )
			{
				T obj = m_bundle.Load( objName, typeof( T ) ) as T;
				if( obj != null ) { return obj; }
			}
			return LoadGameObject( BundlePath( objName ), objName, typeof( T ) ) as T;
		}

		public T GetObject<T>( string objName ) where T : UnityEngine.Object
		{
			return GetObject<T>( objName, false );
		}

		public Texture GetTexture( string imageName )
		{
			if( string.IsNullOrEmpty( imageName ) ) { return null; }
			Texture tex;
			// Unity's null check also catches a cached texture that has since been destroyed,
			// which then gets reloaded and re-cached.
			if( m_textureCache.TryGetValue( imageName, out tex ) && tex != null ) { return tex; }
			tex = GetObject<Texture>( imageName );
			if( tex != null ) { m_textureCache[ imageName ] = tex; }
			return tex;
		}

		public void SetTexture( UITexture uiTexture, string imageName, string mask = null )
		{
			if( uiTexture == null ) { return; }
			// This is assigned even when the lookup fails, so a missing image clears the previous
			// texture. The sub texture is only replaced when a mask name is given.
			uiTexture.mainTexture = GetTexture( imageName );
			if( !string.IsNullOrEmpty( mask ) )
			{
				uiTexture.subTexture = GetTexture( mask );
			}
		}

		public void ResetCache()
		{
			m_textureCache.Clear();
		}

		public void OpenAssetBundle()
		{
			if( m_bundle != null || string.IsNullOrEmpty( OutputName ) ) { return; }
			// BundlePath with an empty name is OutputPath plus OutputName, which is the whole
			// bundle file.
			m_bundle = AssetManager.OpenAssetBundle( BundlePath( string.Empty ), false, false );
		}

		public void CloseAssetBundle()
		{
			if( m_bundle != null )
			{
				// Unload(false) leaves textures that were already loaded alive. Clearing the cache
				// makes later calls load again through the path-based route.
				m_bundle.Unload( false );
				m_bundle = null;
			}
			m_textureCache.Clear();
		}
	}

	/// <summary>
	/// These are static and shared by every caller. Opening or closing one affects all screens that
	/// use it.
	/// </summary>
	public static readonly IAssetBundle PvP = new AssetBundleProfile( "Images/PvP/", "PvP" );
	public static readonly IAssetBundle Tutorial = new AssetBundleProfile( "Images/Tutorial/", "Tutorial" );
	public static readonly IAssetBundle GachaBg = new AssetBundleProfile( "Images/GachaBg/", "GachaBg" );
	public static readonly IAssetBundle GuildEvents = new AssetBundleProfile( "Images/GuildEvents/", "GuildEvents" );
	public static readonly IAssetBundle MapEventObjects = new AssetBundleProfile( "WorldMap/MapEventObjects/", "MapEventObjects" );
	public static readonly IAssetBundle Underground = new AssetBundleProfile( "Images/Underground/", "Underground" );
	public static readonly IAssetBundle GeneralImages = new AssetBundleProfile( "Images/GeneralImages/", "GeneralImages" );
	public static readonly IAssetBundle GeneralIcons = new AssetBundleProfile( "Images/GeneralIcons/", "GeneralIcons" );
	public static readonly IAssetBundle Encounter = new AssetBundleProfile( "Images/Encounter/", "Encounter" );
	public static readonly IAssetBundle ItemResources = new AssetBundleProfile( "Images/ItemResources/", "ItemResources" );
	public static readonly IAssetBundle GuildWar = new AssetBundleProfile( "Images/GuildWar/", "GuildWar" );
	public static readonly IAssetBundle GuildImages = new AssetBundleProfile( "Images/GuildImages/", "GuildImages" );
	public static readonly IAssetBundle HoronImages = new AssetBundleProfile( "Images/HoronImages/", "HoronImages" );
	public static readonly IAssetBundle SelveviaImages = new AssetBundleProfile( "Images/SelveviaImages/", "SelveviaImages" );
	public static readonly IAssetBundle LoadingImages = new AssetBundleProfile( "Images/LoadingImages/", "LoadingImages" );
	public static readonly IAssetBundle ShopImages = new AssetBundleProfile( "Images/Shop/", "ShopImages" );
	public static readonly IAssetBundle SoulPlatform = new AssetBundleProfile( "Images/SoulPlatform/", "SoulPlatform" );
	public static readonly IAssetBundle DivinePalace = new AssetBundleProfile( "Images/DivinePalace/", "DivinePalace" );
	public static readonly IAssetBundle Exchange = new AssetBundleProfile( "Images/Exchange/", "Exchange" );
	public static readonly IAssetBundle Title = new AssetBundleProfile( "Images/Title/", "Title" );
	public static readonly IAssetBundle EventBanners = new AssetBundleProfile( "Images/EventBanners/", string.Empty );
	public static readonly IAssetBundle UIAtlas = new AssetBundleProfile( "UI/Atlas/", "UIAtlas" );
	public static readonly IAssetBundle UIEffects = new AssetBundleProfile( "Effects/UI/", "UIEffects" );

	/// <summary>
	/// Bundle 名から画像アセットバンドルのテクスチャを取得する.
	/// </summary>
	public Texture GetTexture( Bundle bundle, string imageName )
	{
		// Only these two bundle kinds are mapped. Any other value returns null.
		switch( bundle )
		{
		case Bundle.Encounter:
			return Encounter.GetTexture( imageName );
		case Bundle.ItemResources:
			return ItemResources.GetTexture( imageName );
		}
		return null;
	}

	#endregion

	#region general / banner

	public static Texture GetEventBannerTexture( string imageName )
	{
		return EventBanners.GetTexture( imageName );
	}

	public static void SetEventBannerTexture( UITexture uiTexture, string imageName )
	{
		EventBanners.SetTexture( uiTexture, imageName );
	}

	public static Texture GetGeneralIcon( string imageName )
	{
		return GeneralIcons.GetTexture( imageName );
	}

	public static void SetGeneralIcon( string imageName, UITexture uiTexture )
	{
		GeneralIcons.SetTexture( uiTexture, imageName );
	}

	public static Texture GetGeneralTexture( string imageName )
	{
		return GeneralImages.GetTexture( imageName );
	}

	public static void SetGeneralTexture( string imageName, UITexture uiTexture )
	{
		GeneralImages.SetTexture( uiTexture, imageName );
	}

	/// <summary>
	/// ショップバナー. bundle が開いていればそこから、無ければショップ画像のバンドルから読む.
	/// </summary>
	public static Texture GetShopBannerTexture( string imageName, AssetBundle bundle = null )
	{
		// Tries the caller's bundle first. If the image isn't in it, the method falls back to the
		// shared shop bundle.
		if( bundle != null )
		{
			Texture tex = bundle.Load( imageName, typeof( Texture ) ) as Texture;
			if( tex != null ) { return tex; }
		}
		return ShopImages.GetTexture( imageName );
	}

	/// <summary>
	/// アリーナのラウンドごとの背景.
	/// </summary>
	public static void SetPvPBg( UITexture uiTexture, PvPInfomation.RoundType roundType )
	{
		// The round enum's integer is padded to three digits, so round value 2 reads
		// "PVP_Ranking_Bg_002".
		PvP.SetTexture( uiTexture, "PVP_Ranking_Bg_" + ( (int)roundType ).ToString( "D3" ) );
	}

	public static Texture GetMonsterEffectTexture( string imageName )
	{
		return LoadGameObject( "Images/MonsterEffects/MonsterEffects", imageName, typeof( Texture ), true ) as Texture;
	}

	public static Texture GetGimmickIcon( int iconId )
	{
		// Icon id 7 becomes "GimmickIcon_007". Ids of four or more digits keep all their digits.
		string name = "GimmickIcon_" + iconId.ToString( "D3" );
		return LoadGameObject( "Images/GimmickIcons/GimmickIcons", name, typeof( Texture ), true ) as Texture;
	}

	public static Texture GetGimmickIconSmall( string imageName )
	{
		return LoadGameObject( "Images/GimmickIconsSmall/GimmickIconsSmall", imageName, typeof( Texture ), true ) as Texture;
	}

	#endregion

	#region item

	/// <summary>
	/// アイテムIDから画像. 画像IDはアイテムマスターの ImgId(マスターに無ければアイテムID).
	/// </summary>
	public static Texture GetItemTexture( int itemId )
	{
		// If the item table isn't loaded, the master lookup is skipped and the item id is used as
		// the image id.
		ItemTable.ItemData data = ( DataAssetManager.Instance.GetTable( "ItemTable" ) != null ) ? MasterDataAssets.GetItemData( itemId ) : null;
		// An ImgId of 0 or less falls back to the item id, so item 15 with ImgId 0 loads
		// "item_0015".
		int imgId = ( data != null && data.ImgId > 0 ) ? data.ImgId : itemId;
		return GetItemTextureByImgId( imgId );
	}

	private static Texture GetItemTextureByImgId( int imgId )
	{
		return ItemResources.GetTexture( "item_" + imgId.ToString( "D4" ) );
	}

	public static void SetItemTexture( int itemId, UITexture uiTexture )
	{
		if( uiTexture == null ) { return; }
		uiTexture.mainTexture = GetItemTexture( itemId );
	}

	public static void SetItemTexture( int itemId, Material material )
	{
		if( material == null ) { return; }
		material.mainTexture = GetItemTexture( itemId );
	}

	public static void SetItemTextureByImgId( int imgId, UITexture uiTexture )
	{
		if( uiTexture == null ) { return; }
		uiTexture.mainTexture = GetItemTextureByImgId( imgId );
	}

	#endregion

	#region artifact

	public static Texture GetArtifactIconTexture( int artifactId )
	{
		return LoadGameObject( "Images/ArtifactIcons/ArtifactIcons", "ArtifactIcon_" + artifactId.ToString( "D4" ), typeof( Texture ), true ) as Texture;
	}

	public static void SetArtifactIconTexture( int artifactId, UITexture uiTexture )
	{
		if( uiTexture == null ) { return; }
		uiTexture.mainTexture = GetArtifactIconTexture( artifactId );
	}

	public static Texture GetArtifactGachaTexture( string imageName )
	{
		return LoadGameObject( "Images/ArtifactGacha/ArtifactGacha", imageName, typeof( Texture ), true ) as Texture;
	}

	public static Texture GetArtifactGachaBgTexture( int id )
	{
		return GetArtifactGachaTexture( "ArtifactGacha_Bg_" + id.ToString( "D3" ) );
	}

	public static Texture GetArtifactGachaTopTexture( int id )
	{
		return GetArtifactGachaTexture( "ArtifactGacha_Top_" + id.ToString( "D3" ) );
	}

	public static void SetArtifactGachaCharaTexture( int charaId, UITexture uiTexture )
	{
		if( uiTexture == null ) { return; }
		uiTexture.mainTexture = GetArtifactGachaTexture( "ArtifactGacha_Chara_" + charaId.ToString( "D3" ) );
	}

	/// <summary>
	/// アーティファクトガチャの箱. viewType は箱の見た目、type は箱の部位(1から).
	/// </summary>
	public static void SetArtifactBoxTexture( int viewType, int type, UITexture uiTexture )
	{
		if( uiTexture == null ) { return; }
		uiTexture.mainTexture = GetArtifactGachaTexture( "ArtifactGacha_Box_" + viewType.ToString( "D3" ) + "_" + type.ToString( "D2" ) );
	}

	#endregion

	#region weapon

	/// <summary>
	/// Keyed by image name rather than by weapon and soul, so souls that share an image id share
	/// one entry.
	/// </summary>
	private Dictionary<string, WeaponTexture> m_weaponTextureCache = new Dictionary<string, WeaponTexture>();
	/// <summary>
	/// One bundle per weapon id. A bundle stays open until ReleaseWeaponBundles runs.
	/// </summary>
	private Dictionary<int, AssetBundle> m_weaponBundles = new Dictionary<int, AssetBundle>();

	/// <summary>
	/// 武器画像のバンドル(武器ごと). 画像はソウルで決まる画像IDごとに入っている.
	/// </summary>
	private static string WeaponBundlePath( int weaponId )
	{
		return "Images/Weapons/weapon_" + weaponId.ToString( "D4" );
	}

	private static string WeaponImageName( int weaponId, int soul )
	{
		WeaponGrowthMasterCache growth = Singleton<WeaponManager>.Instance.GetWeaponGrowthMaster( weaponId, soul );
		// Without a growth entry the image id is 0, so weapon 12 reads "weapon_0012_00". With
		// image id 3 it reads "weapon_0012_03".
		int imageId = ( growth != null ) ? growth.ImageId : 0;
		return "weapon_" + weaponId.ToString( "D4" ) + "_" + imageId.ToString( "D2" );
	}

	/// <summary>
	/// 武器画像のアセットがダウンロード済みか.
	/// </summary>
	public static bool IsWeaponTextureExist( int weaponId, int soul )
	{
		// Only the weapon's bundle path is checked, so the answer is the same for every soul.
		return IsImageExists( WeaponBundlePath( weaponId ) );
	}

	private Texture LoadWeaponTexture( int weaponId, int soul )
	{
		AssetBundle bundle;
		// A stored null, or a missing entry, causes another open attempt. A failed open is not
		// recorded.
		if( !m_weaponBundles.TryGetValue( weaponId, out bundle ) || bundle == null )
		{
			bundle = OpenAssetBundle( WeaponBundlePath( weaponId ), false, false );
			if( bundle != null ) { m_weaponBundles[ weaponId ] = bundle; }
		}
		string imageName = WeaponImageName( weaponId, soul );
		// The bundle opened above is passed in. If the open failed, null is passed and the load is
		// left to LoadGameObject.
		return LoadGameObject( WeaponBundlePath( weaponId ), imageName, typeof( Texture ), false, false, false, false, bundle ) as Texture;
	}

	/// <summary>
	/// 武器画像をキャッシュから返す. キャッシュに無く load なら読み込んでキャッシュする(読めなければ tex は null).
	/// </summary>
	public WeaponTexture GetWeaponTextureFromCache( int weaponId, int soul, bool load )
	{
		string key = WeaponImageName( weaponId, soul );
		WeaponTexture cached;
		// An entry whose texture has been destroyed or lost is treated as a miss and reloaded.
		if( m_weaponTextureCache.TryGetValue( key, out cached ) && cached.tex != null )
		{
			return cached;
		}
		// Callers always get an object back. When load is false, or loading fails, its tex is null
		// and nothing is cached.
		cached = new WeaponTexture();
		if( load )
		{
			cached.tex = LoadWeaponTexture( weaponId, soul );
			if( cached.tex != null ) { m_weaponTextureCache[ key ] = cached; }
		}
		return cached;
	}

	public static void SetWeaponTexture( int weaponId, UITexture uiTexture, bool useCache = true, int soul = 1 )
	{
		if( uiTexture == null ) { return; }
		// Both paths use the singleton Instance. Without the cache, the weapon's bundle is still
		// opened and kept in m_weaponBundles.
		uiTexture.mainTexture = useCache
			? Instance.GetWeaponTextureFromCache( weaponId, soul, true ).tex
			: Instance.LoadWeaponTexture( weaponId, soul );
	}

	/// <summary>
	/// 武器アイコン. アイコンはソウルで決まる画像IDごと.
	/// </summary>
	public static void SetWeaponIconTexture( int weaponId, UITexture uiTexture, int soul = 1 )
	{
		if( uiTexture == null ) { return; }
		// The "weapon_" prefix is cut from the image name, so "weapon_0012_03" becomes
		// "WeaponIcon_0012_03".
		string name = "WeaponIcon_" + WeaponImageName( weaponId, soul ).Substring( "weapon_".Length );
		uiTexture.mainTexture = LoadGameObject( "Images/WeaponIcons/WeaponIcons", name, typeof( Texture ), true ) as Texture;
	}

	/// <summary>
	/// 武器画像のキャッシュを捨てる. fullRelease なら開いている武器バンドルも閉じる.
	/// </summary>
	public void ReleaseAllWeaponCaches( bool fullRelease )
	{
		m_weaponTextureCache.Clear();
		// Without fullRelease the bundles stay open, so later loads reuse them without opening
		// them again.
		if( fullRelease ) { ReleaseWeaponBundles(); }
	}

	/// <summary>
	/// 開いている武器バンドルを閉じる.
	/// </summary>
	public void ReleaseWeaponBundles()
	{
		foreach( AssetBundle bundle in m_weaponBundles.Values )
		{
			// Unload(false) keeps textures already taken from these bundles, so UI still showing
			// them is left as is. The dictionary is cleared after the loop, not during it.
			if( bundle != null ) { bundle.Unload( false ); }
		}
		m_weaponBundles.Clear();
	}

	#endregion
}
