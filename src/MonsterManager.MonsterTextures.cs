/*
 * Finds monster art (party group icons, soul platform and rarity stands, attribute borders, icons
 * and full illustrations) and assigns it to NGUI widgets or materials. Most public methods are
 * static, and thin overloads turn an id, user record or unit into master data. Each then hands off
 * to one core method per target type, which reads or fills caches held on the MonsterManager
 * singleton instance. Lookups try a skin first, then the cache, then a load through AssetManager,
 * and fall back to a default texture or a hidden widget when nothing loads. The soul platform and
 * illustration caches are capped and drop several entries at once, then call
 * Resources.UnloadUnusedAssets so dropped textures can be freed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// モンスター画像ロード管理クラス.
/// </summary>
public partial class MonsterManager : Singleton<MonsterManager>
{
	/// <summary>
	/// グループのアイコンを変更
	/// </summary>
	/// <param name="_iconId"></param>
	/// <param name="_tex"></param>
	/// <param name="_spr"></param>
	/// <param name="_numLabel"></param>
	public static void SetPartyGroupIcon(int _iconId, UITexture _tex, UISprite _spr, UILabel _numLabel, UIAtlas _atlasMonsterIconFrame, UIAtlas _atlasMonsterIcon = null, bool _disable = false)
	{
		//=メモ追加 NGUIのテクスチャではなくスプライトの色を使うように変更
		bool useSprite = true; //この部分を実行時に切り替えられるように

		// _numLabel is optional and is hidden first, and only the 1–5 branch turns it back on, so
		// a reused widget never keeps an old number. _spr and _tex must be non-null, since every
		// branch uses them. useSprite is fixed to true, so the final gray step always targets the
		// sprite object.
		if(_numLabel != null)
		{
			_numLabel.gameObject.SetActive(false);
		}
		// Ids 11–14 pick fixed sprites from the frame atlas. The ranges checked after this are
		// 6–10 for attributes, 1–5 for numbered icons, and anything else for the default sprite.
		if(_iconId == 11){
			//管理
			_spr.gameObject.SetActive(true);
			_tex.gameObject.SetActive(false);
			_spr.atlas = _atlasMonsterIconFrame;
			_spr.spriteName = "icon_Manage";
		}
		else if(_iconId == 12){
			//イベント
			_spr.gameObject.SetActive(true);
			_tex.gameObject.SetActive(false);
			_spr.atlas = _atlasMonsterIconFrame;
			_spr.spriteName = "icon_Event";
		}
		else if(_iconId == 13){
			//闘技場
			_spr.gameObject.SetActive(true);
			_tex.gameObject.SetActive(false);
			_spr.atlas = _atlasMonsterIconFrame;
			_spr.spriteName = "icon_Arena";
		}
		else if(_iconId == 14){
			//ソウル
			_spr.gameObject.SetActive(true);
			_tex.gameObject.SetActive(false);
			_spr.atlas = _atlasMonsterIconFrame;
			_spr.spriteName = "icon_Soul";
		}
		else if(_iconId > 5 && _iconId <= 10){
			//属性アイコン
			int attributeId = _iconId - 5;
			// The offset of 5 maps ids 6–10 onto attributes 1–5. For example, id 7 becomes
			// attributeId 2, which SetAttributeSprite turns into a sprite.
			_spr.gameObject.SetActive(true);
			_tex.gameObject.SetActive(false);
			// The atlas is swapped only when an icon atlas is passed. Otherwise the sprite keeps
			// its current atlas, which can be the frame atlas left by an earlier 11–14 call.
			if(_atlasMonsterIcon != null){
				_spr.atlas = _atlasMonsterIcon;
			}
			SetAttributeSprite(attributeId, _spr, 0, null);
		}
		else if(_iconId > 0 && _iconId <= 5){
			//Noアイコン
			_spr.gameObject.SetActive(true);
			_tex.gameObject.SetActive(false);
			if(_atlasMonsterIcon != null){
				_spr.atlas = _atlasMonsterIcon;
			}
			_spr.spriteName = "icon_Default";
			if (_numLabel != null)
			{
				_numLabel.gameObject.SetActive(true);
				// Numbered ids draw the id itself as text over the default sprite, grayed when
				// disabled.
				_numLabel.text = _iconId.ToString();
				//=メモ あまり表示色は意味ない　全部白はちょっと印象思いけど、暗くすると色が汚く見えるのでとりあえず
				_numLabel.color = _disable? Color.gray : Color.white;
			}
		}
		else {
			//それ以外
			_spr.gameObject.SetActive(true);
			_tex.gameObject.SetActive(false);
			// This branch covers 0, negative ids and ids above 14 with the default sprite and no
			// number.
			if(_atlasMonsterIcon != null){
				_spr.atlas = _atlasMonsterIcon;
			}
			_spr.spriteName = "icon_Default";
		}

		//HACK Grayをかける処理をNGUIのshaderを強制して敵用で追加した
		UIUtil.SetGray(useSprite ? _spr.gameObject : _tex.gameObject, _disable, false, false);
	}

	/// <summary>
	/// モンスターのソウル台座画像を取得.
	/// </summary>
	/// <returns>キャッシュ内に該当の画像がある場合はその画像を返す。ない場合はnullを返す.</returns>
	/// <param name="fileName">ファイル名.</param>
	public Texture GetMonsterSoulPlatformTextureFromCache(string fileName)
	{
		// A miss returns null, and callers treat that as the signal to load. Soul platform
		// textures and rarity stand textures share this one cache.
		if (this.m_monsterSoulPlatformCache.ContainsKey(fileName))
			return this.m_monsterSoulPlatformCache[fileName];

		return null;
	}

	/// <summary>
	/// モンスターのソウル台座画像をキャッシュに追加.
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="tex">テクスチャ.</param>
	public void AddMonsterSoulPlatformTextureToCache(string fileName, Texture tex)
	{
		//すでに同じ名前のキーがあればとばす
		if (this.m_monsterSoulPlatformCache.ContainsKey(fileName))
			return;

		//格納数を超えたら古いものから消す
		if (m_monsterSoulPlatformCache.Count >= 5) {
			{
				// When 5 or more entries are held, the first two keys the enumeration yields are
				// removed before the add, so the count goes 5 → 3 → 4. Keys are gathered into a
				// list first because removing while enumerating Keys would break the enumerator.
				int count = 0;
				int maxCount = 2;
				List<string> removeList = new List<string>();
				foreach (string key in m_monsterSoulPlatformCache.Keys) {
					if (count >= maxCount) {
						break;
					}
					removeList.Add(key);
					count++;
				}

				foreach (string key in removeList) {
					m_monsterSoulPlatformCache.Remove(key);
				}
				removeList.Clear();
				removeList = null;
				// This runs only when entries were dropped, so Unity can free textures no longer
				// referenced.
				Resources.UnloadUnusedAssets();
			}
		}
		
		// Duplicates returned earlier, so this Add never hits an existing key.
		this.m_monsterSoulPlatformCache.Add(fileName, tex);
	}

	public static void SetMonsterSoulPlatform(int attribute, int soul, int rarity, UITexture ut)
	{
		Texture tex = null;
		int val = 0;
		// Only rarity 3 and above gets a platform. Soul tiers are 10–29 → 1, 30–98 → 2 and 99 or
		// more → 3, and below 10 stays 0, which means none.
		if (rarity >= 3)
		{
			if (soul >= 10 && soul < 30)
			{
				val = 1;
			} 
			else if (soul >= 30 && soul < 99)
			{
				val = 2;
			} 
			else if (soul >= 99)
			{
				val = 3;
			}
		}

		if (attribute > 0 && val > 0)
		{
			// Example: attribute 2, rarity 4 and soul 45 give val 2 and the name
			// "SoulPlatform_2_2". An attribute of 0 or below, or a val of 0, leaves tex null, so
			// the widget is disabled below.
			string fileName = "SoulPlatform_" + attribute + "_" + val;
			tex = Singleton<MonsterManager>.Instance.GetMonsterSoulPlatformTextureFromCache(fileName);
			if (tex == null)
			{
				// Only non-null loads are cached, so a failed load is tried again on the next
				// call.
				tex = AssetManager.LoadGameObject("Images/SoulPlatform/" + fileName, fileName, typeof(Texture)) as Texture;
				if (tex != null)
				{
					Singleton<MonsterManager>.Instance.AddMonsterSoulPlatformTextureToCache(fileName, tex);
				}
			}
		}

		if (tex != null)
		{
			// ut is used without a null check here, unlike in SetMonsterRockTable.
			ut.mainTexture = tex;
			ut.enabled = true;
		}
		else
		{
			ut.mainTexture = null;
			ut.enabled = false;
		}
	}

	public static void SetMonsterRockTable(int rare, UITexture uiTex)
	{
		if (uiTex == null)
		{
			return;
		}

		int rank = rare;
		
		if (rare == 0)//rare=0だとGetMasterParameterの値の取得可否の判定でおかしい挙動がありそうなので、最低の値をセットする
		{
			rank = 1;
		}
		
		// "D2" pads to two digits: rare 3 gives "Single_rarity_03", and rare 0 becomes rank 1 and
		// gives "Single_rarity_01".
		string fileName = string.Format("Single_rarity_{0}", rank.ToString("D2"));
		
		// This shares the soul platform cache, so rarity stands count toward its 5-entry cap and
		// can push platform textures out, and the reverse.
		Texture tex = Singleton<MonsterManager>.Instance.GetMonsterSoulPlatformTextureFromCache(fileName);
		
		if (tex == null)
		{
			tex = AssetManager.LoadGameObject("Images/SoulPlatform/" + fileName, fileName, typeof(Texture)) as Texture;
			
			if (tex != null)
			{
				Singleton<MonsterManager>.Instance.AddMonsterSoulPlatformTextureToCache(fileName, tex);
			}
		}
		
		if (tex == null)
		{
			// A failed load is logged, and the widget is hidden below.
			DebugEx.LogRed("load faild:" + fileName);
		}
		
		if (tex != null)
		{
			uiTex.mainTexture = tex;
			uiTex.enabled = true;
		}
		else
		{
			uiTex.mainTexture = null;
			uiTex.enabled = false;
		}
	}



	/// <summary>
	/// モンスターのボーダー画像を指定したspriteにセット.
	/// </summary>
	/// <param name="attribute">属性.</param>
	/// <param name="borderSprite">属性*レア度数設定用のSprite.</param>
	public static void SetMonsterBorderTexture(int attribute ,UISprite borderSprite ,UISprite kakuseiSprite = null ,bool isExUnlock = false)
	{
		if (borderSprite != null)
		{
			// Attribute 0 sets the normal border and hides kakuseiSprite. Values 1–5 set the
			// matching awakened border and activate the thunder overlay. Any other value leaves
			// both sprites untouched.
			switch (attribute)
			{
				case 0:
					borderSprite.spriteName = "Border_Normal";
					// This tint survives only when isExUnlock is true; otherwise the next line
					// resets the border to white.
					borderSprite.color = new Color(1,0,0.3f, 1);
					if(kakuseiSprite != null) kakuseiSprite.gameObject.SetActive(false);
					if(isExUnlock == false) borderSprite.color = new Color(1,1,1);
					break;
				case 1:
					borderSprite.spriteName = "Border_Kakusei_1";
					borderSprite.color = new Color(1,0,0,1);
					// The overlay is shown only when a kakusei sprite was passed; case 0 hides it
					// so a reused widget drops its thunder.
					if(kakuseiSprite != null){
						kakuseiSprite.spriteName = "Border_Thunder_1";
						kakuseiSprite.gameObject.SetActive(true);
					}
					if(isExUnlock == false) borderSprite.color = new Color(1,1,1);
					break;
				case 2:
					borderSprite.spriteName = "Border_Kakusei_2";
					borderSprite.color = new Color(1,0,0,1);
					if(kakuseiSprite != null){
						kakuseiSprite.spriteName = "Border_Thunder_2";
						kakuseiSprite.gameObject.SetActive(true);
					}
					if(isExUnlock == false) borderSprite.color = new Color(1,1,1);
					break;
				case 3:
					borderSprite.spriteName = "Border_Kakusei_3";
					borderSprite.color = new Color(1,0,0,1);
					if(kakuseiSprite != null){
						kakuseiSprite.spriteName = "Border_Thunder_3";
						kakuseiSprite.gameObject.SetActive(true);
					}
					if(isExUnlock == false) borderSprite.color = new Color(1,1,1);
					break;
				case 4:
					borderSprite.spriteName = "Border_Kakusei_4";
					borderSprite.color = new Color(1,0,0,1);
					if(kakuseiSprite != null){
						kakuseiSprite.spriteName = "Border_Thunder_4";
						kakuseiSprite.gameObject.SetActive(true);
					}
					if(isExUnlock == false) borderSprite.color = new Color(1,1,1);
					break;
				case 5:
					borderSprite.spriteName = "Border_Kakusei_5";
					borderSprite.color = new Color(1,0,0,1);
					if(kakuseiSprite != null){
						kakuseiSprite.spriteName = "Border_Thunder_5";
						kakuseiSprite.gameObject.SetActive(true);
					}
					if(isExUnlock == false) borderSprite.color = new Color(1,1,1);
					break;
			}
		}
	}

	/// <summary>
	/// モンスターのボーダー画像を指定したオブジェクトにセットする.
	/// </summary>
	/// <param name="attribute">属性.</param>
	/// <param name="gobj">borderテクスチャをセットするオブジェクト(矩形).</param>
	/// <param name="awakenObj">雷エフェクトをセットするオブジェクト.</param>
	/// <param name="exBorderObj">Exボーダーをセットするオブジェクト.</param>
	/// <param name="isExUnlock">Exボーダーを表示するか.</param>
	public static void SetMonsterBorderTexture(int attribute ,GameObject gobj , GameObject awakenObj, GameObject exBorderObj, bool isExUnlock = false)
	{
		Texture borderTexture = null;
		Texture thunderTex = null;

		// The border renderer and thunder object are hidden up front and shown again only after a
		// successful load, so nothing stale stays visible. gobj and awakenObj must be non-null.
		gobj.renderer.enabled = false;
		awakenObj.SetActive(false);
		
		// m_borderCache is keyed by attribute. A null load result is stored as well, so later
		// calls for that attribute reuse the null without loading again.
		if (Singleton<MonsterManager>.Instance.m_borderCache.ContainsKey(attribute))
		{
			// キャッシュからだす
			borderTexture = Singleton<MonsterManager>.Instance.m_borderCache[attribute];
		}
		else 
		{
			//ボーダーゲット
			if (attribute > 0)
			{
				// Attributes above 0 load from the monster icon bundle chosen by attribute. Zero
				// and negative values use the non-bundled normal border.
				AssetBundle monsterIconBundle = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundle(attribute);
				string bdsName = "Border_Kakusei_" + attribute;
				borderTexture = AssetManager.LoadGameObject("Images/MonsterIcons/" + bdsName, bdsName, typeof(Texture) , false , false , false, false , monsterIconBundle ) as Texture;
			}
			else 
			{
				borderTexture = AssetManager.LoadTexture("Images/NonBundle/Border_Normal", 1, 1, TextureFormat.RGBA4444);
			}

			//キャッシュに追加
			Singleton<MonsterManager>.Instance.m_borderCache.Add(attribute, borderTexture);
		}
		
		//雷エフェクト取得
		if(attribute > 0)
		{
			// The thunder overlay is loaded on every call and not cached, and only for attributes
			// above 0. Otherwise it stays null and the overlay material is cleared below.
			string sdsName = "Border_Thunder_" + attribute;
			AssetBundle bund = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundle(attribute);
			thunderTex = AssetManager.LoadGameObject("Images/MonsterIcons/" + sdsName, sdsName, typeof(Texture) , false , false , false, false , bund ) as Texture;
		}

		//Ex輪郭
		if (exBorderObj != null) 
		{
			//属性によってテクスチャをかえる
			if(attribute > 0)
			{
				// The Ex border texture is loaded on every call and depends only on whether the
				// attribute is above 0.
				exBorderObj.renderer.material.mainTexture = AssetManager.LoadTexture("Images/NonBundle/Border_Ex_Kakusei", 1, 1, TextureFormat.RGBA4444);
			}
			else
			{
				exBorderObj.renderer.material.mainTexture = AssetManager.LoadTexture("Images/NonBundle/Border_Ex_Normal", 1, 1, TextureFormat.RGBA4444);
			}

			if (isExUnlock)
			{
				if(attribute > 0)
				{
					// Unlocked Ex borders are yellow for awakened attributes and pale yellow for
					// the normal one. Locked borders use Color.clear, so the object stays in place
					// but draws nothing.
					exBorderObj.renderer.material.color = new Color(1, 1, 0, 1);//Color.yellow;
				}
				else
				{
					exBorderObj.renderer.material.color = new Color(1, 1, 0.8f, 1);
				}
			}
			else
			{
				//透明にして表示させない
				exBorderObj.renderer.material.color = Color.clear;
			}
		}
		
		
		if (borderTexture != null)
		{
			gobj.renderer.material.mainTexture = borderTexture;
			gobj.renderer.enabled = true;
		}
		else 
		{
			// The renderer stays disabled from the start of the method, so a missing border shows
			// nothing.
			gobj.renderer.material.mainTexture = null;
		}
		
		//雷かぶせ
		if (thunderTex != null) 
		{
			awakenObj.SetActive(true);
			awakenObj.renderer.material.mainTexture = thunderTex;
		}
		else 
		{
			// awakenObj stays inactive when there is no thunder texture.
			awakenObj.renderer.material.mainTexture = null;
		}
	}

	/// <summary>
	/// MonsterのIconをセット
	/// </summary>
	/// <param name="rankingMonster"></param>
	/// <param name="ut"></param>
	public static void SetMonsterIconTexture(RankingUserMonsterDetail rankingMonster, UITexture ut)
	{
		// A null input is ignored. umd is passed as null, so only the record's explicit skin id
		// can select a skin.
		if (rankingMonster == null) return;
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(rankingMonster.MonsterID);
		int skinId = rankingMonster.SkinID;
		SetMonsterIconTexture(mmd, ut,null , skinId);
	}


	/// <summary>
	/// MonsterのIconをセット
	/// </summary>
	/// <param name="leaderMonster"></param>
	/// <param name="ut"></param>
	public static void SetMonsterIconTexture(LeaderMonsterData leaderMonster, UITexture ut)
	{
		if (leaderMonster == null) return;		
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(leaderMonster.MonsterId);
		int skinId = leaderMonster.MonsterSkinId;
		SetMonsterIconTexture(mmd, ut,null , skinId);
	}
	
	public static void SetMonsterIconTexture(int monsterId , UITexture ut , int skinId = 0)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(monsterId);
		int sSkinId = skinId;
		SetMonsterIconTexture(mmd , ut, null, sSkinId);
	}
	
	/// <summary>
	/// MonsterのIconをセット
	/// </summary>
	/// <param name="umd">Umd.</param>
	/// <param name="ut">Ut.</param>
	public static void SetMonsterIconTexture(userMonsterData umd, UITexture ut , int skinId = 0)
	{
		// umd must be non-null. Its own skin applies only when skinId is 0.
		SetMonsterIconTexture(umd.MonsterMaster, ut, umd, skinId);
	}
	
	/// <summary>
	/// MonsterのIconをセット
	/// </summary>
	/// <param name="gv2pu"></param>
	/// <param name="ut"></param>
	public static void SetMonsterIconTexture(gb2PlayerUnit gv2pu, UITexture ut)
	{
		// gv2pu must be non-null; its texture monster and skin ids choose the art.
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(gv2pu.textureMonsterId );
		int skinId = gv2pu.textureSkinId;

		SetMonsterIconTexture(mmd, ut, null, skinId);
	}

	/// <summary>
	/// MonsterのIconをセット
	/// </summary>
	/// <param name="umd"></param>
	/// <param name="ut"></param>
	/// <param name="skinId">0:デフォルト　それ以外:スキンのID</param>
	public static bool SetMonsterIconTexture(monsterMasterData mmd, UITexture ut, userMonsterData umd = null, int skinId = 0)
	{
		// A null ut is left untouched. A null mmd or a monster id of 0 or below hides ut. All
		// three cases return false.
		if(ut == null) 
		{
			return false;
		}

		if(mmd == null)
		{
			//沼った時に表示をけしてごまかす
			ut.enabled = false;
			return false;
		}

		int monsterID = mmd.MonsterId;

		if (monsterID <= 0 )
		{
			//沼った時に表示をけしてごまかす
			ut.enabled = false;
			return false;
		}


		MonsterSkinDetailData skinData = null;

		// An explicit skinId above 0 wins. Otherwise the user's skin is used only when SkinChanged
		// is set. If no detail data is found, skinData stays null and the default icon path runs.
		if (skinId > 0)
		{
			skinData = MonsterSkinData.GetSkinDetailData(skinId, monsterID);
		}
		else if (umd != null && umd.SkinChanged == true)
		{
			skinData = MonsterSkinData.GetSkinDetailData(umd.MonsterSkinId, umd.MonsterId);
		}

		Texture tex = null;
		Texture mask = null;
		
		// パラメータにスキンが選択されていたらスキン画像を利用
		if (skinData != null){
			// スキン画像を使って画像ロード
			int skinImgId = skinData.ImgId;
			// Skin assets are found through a bundle id taken from the monster's category id, not
			// from its monster id.
			int skinMonsterId = MonsterSkinData.GetMonsterIdForAssetBundle(mmd.MonsterCategoryId);
			AssetBundle bundle = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundle(skinMonsterId);
			string abName = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundleName(skinMonsterId);
			string skinName = Singleton<MonsterManager>.Instance.GetSkinIconName(skinMonsterId, skinData.SkinGroupNo, skinData.ImgId);
			string maskName = skinName + "_a";
			// The mask is the skin name plus "_a". Skin textures are not cached and are loaded
			// again on each call. Because the default branches below are else-ifs, a found skin
			// whose texture fails to load does not fall back to the default icon; ut is disabled
			// instead.
			tex = AssetManager.LoadGameObject(abName, skinName, typeof(Texture) , false,false, false, false, bundle) as Texture;
			mask = AssetManager.LoadGameObject(abName, maskName, typeof(Texture) , false ,false,false, false, bundle ) as Texture;
			if (tex)
			{
				// スキン画像はキャッシュ使わないとやめてみた。。
			}
		}
		
		// スキン画像取得出来なかったら通常のモンスター画像
		else if (Singleton<MonsterManager>.Instance.m_monsterIconCache.ContainsKey(monsterID))
		{
			// A cache hit reuses both textures, and the cached mask may be null.
			tex = Singleton<MonsterManager>.Instance.m_monsterIconCache[monsterID].tex;
			mask = Singleton<MonsterManager>.Instance.m_monsterIconCache[monsterID].mask;
		}
		else 
		{
			AssetBundle monsterIconBundle = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundle(monsterID);

			// D4 padding turns id 37 into "MonsterIcon_0037", with the mask "MonsterIcon_0037_a".
			string iconName = "MonsterIcon_" + monsterID.ToString("D4");
			tex = AssetManager.LoadGameObject("Images/MonsterIcons/" + iconName, iconName, typeof(Texture) , false, false, false, false, monsterIconBundle) as Texture;
			mask = AssetManager.LoadGameObject("Images/MonsterIcons/" + iconName + "_a", iconName + "_a", typeof(Texture), false , false,false, false, monsterIconBundle) as Texture;
			if (tex != null)
			{
				// An icon is cached only when the main texture loaded, and a null mask is cached
				// as it is.
				Singleton<MonsterManager>.Instance.AddMonsterIcon(monsterID, tex, mask);
			}
		}
		
		if (tex != null)
		{
			ut.mainTexture = tex;
			
			// subTexture receives the mask, which can be null.
			ut.subTexture = mask;
			ut.enabled = true;
			return true;
		}
		else 
		{
			// On failure ut is disabled, and its previous mainTexture is left as it was.
			ut.enabled = false;
			return false;
		}
	}

	/// <summary>
	/// リーダー枠にモンスターのアイコンを表示させる.
	/// </summary>
	/// <returns><c>true</c>, if monster texture was set, <c>false</c> otherwise.</returns>
	public static bool SetMonsterIconTexture(LeaderMonsterData leaderMonster , GameObject gobj)
	{
		// A null leader becomes monster id 0 with no skin. gobj must have a renderer.
		int monsterId = 0;
		int monsterSkinId = 0;

		if (leaderMonster != null)
		{
			monsterId = leaderMonster.MonsterId;
			monsterSkinId = leaderMonster.MonsterSkinId;
		}
		return SetMonsterIconTexture (monsterId , gobj.renderer.material,monsterSkinId);
	}

	public static bool SetMonsterIconTexture(int monsterId , Material mat , int skinId = 0)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(monsterId);
		return SetMonsterIconTexture(mmd , mat , skinId);
	}

	/// <summary>
	/// モンスターアイコンテクスチャを指定されたマテリアルにセットする.
	/// </summary>
	/// <param name="mmd">モンスターマスターデータ.</param>
	/// <param name="mat">テクスチャをセットする対象のマテリアル</param>
	/// <param name="skinId">0:デフォルト　それ以外:スキンのID</param>
	public static bool SetMonsterIconTexture(monsterMasterData mmd , Material mat , int skinId = 0)
	{
		// A null mmd gets the default icon texture and returns false. Unlike the UITexture
		// version, there is no check for an id of 0 or below, and no user skin; only an explicit
		// skinId selects a skin.
		if(mmd == null)
		{
			mat.mainTexture = comDefaultMonsterIconTexture;
			return false;
		}

		int monsterID = mmd.MonsterId;

		MonsterSkinDetailData skinData = null;

		if (skinId > 0)
		{
			// As in the UITexture version, a found skin skips the cache and the default icon, even
			// if its texture fails to load.
			skinData =  MonsterSkinData.GetSkinDetailData(skinId, monsterID);
		}

		Texture tex = null;
		Texture mask = null;
		

		if (skinData != null)
		{
			// スキン画像を使って画像ロード
			int skinImgId = skinData.ImgId;
			int skinMonsterId = MonsterSkinData.GetMonsterIdForAssetBundle(mmd.MonsterCategoryId);

			AssetBundle bundle = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundle(skinMonsterId);
			string abName = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundleName(skinMonsterId);
			string skinName = Singleton<MonsterManager>.Instance.GetSkinIconName(skinMonsterId, skinData.SkinGroupNo, skinData.ImgId);
			string maskName = skinName + "_a";
			tex = AssetManager.LoadGameObject(abName, skinName, typeof(Texture) , false, false, false, false, bundle) as Texture;
			mask = AssetManager.LoadGameObject(abName, maskName, typeof(Texture) , false, false, false, false,  bundle) as Texture;

			if (tex)
			{
				// スキン画像はキャッシュ使わないとやめてみた。。
			}
		}
		
		// スキン画像取得出来なかったら通常のモンスター画像
		else if (Singleton<MonsterManager>.Instance.m_monsterIconCache.ContainsKey(monsterID))
		{
			tex = Singleton<MonsterManager>.Instance.m_monsterIconCache[monsterID].tex;
			mask = Singleton<MonsterManager>.Instance.m_monsterIconCache[monsterID].mask;
		}
		else
		{
			AssetBundle monsterIconBundle = Singleton<MonsterManager>.Instance.GetMonsterIconAssetBundle(monsterID);
			
			string iconName = "MonsterIcon_" + monsterID.ToString("D4");
			// Default icons share m_monsterIconCache with the UITexture version, so either path
			// fills it for the other.
			tex = AssetManager.LoadGameObject("Images/MonsterIcons/" + iconName, iconName, typeof(Texture), false, false, false, false, monsterIconBundle) as Texture;
			// As in the UITexture overload, the mask here is loaded from a path ending in "_a".
			mask = AssetManager.LoadGameObject("Images/MonsterIcons/" + iconName + "_a", iconName + "_a", typeof(Texture), false, false, false, false, monsterIconBundle) as Texture;
			
			if (tex != null)
			{
				Singleton<MonsterManager>.Instance.AddMonsterIcon(monsterID, tex, mask);
			}
		}
		
		if (tex != null)
		{
			mat.mainTexture =tex;
			
			//HACK:Sspriteの中に埋め込むSubTextureのセットがこれでいいか不明
			if(mat.HasProperty("_Mask"))
			{
				mat.SetTexture("_Mask", mask);
			}
			return true;
		}
		else
		{
			// When nothing loads, the shared default icon texture is shown.
			mat.mainTexture = comDefaultMonsterIconTexture;	
			return false;
		}
	}

	/// <summary>
	/// キャッシュ取得
	/// </summary>
	/// <param name="monsterId"></param>
	/// <param name="skinId"></param>
	/// <param name="isMyMonster"></param>
	/// <returns></returns>
	public MonsterTexture GetMonsterTextureFromCache(int monsterId , int skinId , bool isMyMonster = true)
	{
		// isMyMonster only sets which list is searched first; both lists are always scanned, and
		// the first (id, skin) match wins.
		if (isMyMonster)
		{
			for (int i = 0; i < m_monsterCache.Count; ++i)
			{
				if (monsterId == m_monsterCache[i].id && skinId == m_monsterCache[i].skin)
				{
					return m_monsterCache[i];
				}
			}

			for (int i = 0; i < m_enemyMonsterCache.Count; ++i)
			{
				if (monsterId == m_enemyMonsterCache[i].id && skinId == m_enemyMonsterCache[i].skin)
				{
					return m_enemyMonsterCache[i];
				}
			}
		}
		else {
			for (int i = 0; i < m_enemyMonsterCache.Count; ++i)
			{
				if (monsterId == m_enemyMonsterCache[i].id && skinId == m_enemyMonsterCache[i].skin)
				{
					return m_enemyMonsterCache[i];
				}
			}

			for (int i = 0; i < m_monsterCache.Count; ++i)
			{
				if (monsterId == m_monsterCache[i].id && skinId == m_monsterCache[i].skin)
				{
					return m_monsterCache[i];
				}
			}
		}

		// A miss returns a value with every field zero or null, and callers check tex == null to
		// detect it.
		MonsterTexture texture;
		texture.id = 0;
		texture.skin = 0;
		texture.tex = null;
		texture.mask = null;
		texture.effectMask = null;

		return texture;
	}

	/// <summary>
	/// モンスター画像をキャッシュに追加
	/// </summary>
	public void AddMonsterTextureToCache(int monsterId , int skinId , Texture tex, Texture mask, Texture effectMask, bool isMyMonster)
	{
		// In safe mode, or when separate caches are off, every entry goes to m_monsterCache under
		// myMonsterCacheLimit.
		int count = masterDataManager.Instance.myMonsterCacheLimit;
		if (!AssetManager.IsSafeMode() && masterDataManager.Instance.useSeparateMonsterCache)
		{
			count = (isMyMonster) ? masterDataManager.Instance.myMonsterCacheLimit : masterDataManager.Instance.eventMonsterCacheLimit;
		}
		else {
			isMyMonster = true;
		}

		if (isMyMonster)
		{
			// At the limit, the three front entries are removed. Add appends at the end, so these
			// are the earliest added; with a limit of 10, the count goes 10 → 7 → 8. This relies
			// on the limit being 3 or more, since three RemoveAt(0) calls need three entries.
			// There is no duplicate check, so an existing (id, skin) pair can be added again, and
			// lookups return the first one.
			if (m_monsterCache.Count >= count)
			{
				m_monsterCache.RemoveAt(0);
				m_monsterCache.RemoveAt(0);
				m_monsterCache.RemoveAt(0);
				
				Resources.UnloadUnusedAssets();
			}
			
			MonsterTexture texture;
			
			texture.id = monsterId;
			texture.skin = skinId;
			texture.tex = tex;
			texture.mask = mask;
			texture.effectMask = effectMask;
			
			this.m_monsterCache.Add(texture);
		}
		else {
			// Enemy entries follow the same rule, using the event monster limit.
			if (m_enemyMonsterCache.Count >= count)
			{
				m_enemyMonsterCache.RemoveAt(0);
				m_enemyMonsterCache.RemoveAt(0);
				m_enemyMonsterCache.RemoveAt(0);
				
				Resources.UnloadUnusedAssets();
			}
			
			MonsterTexture texture;
			
			texture.id = monsterId;
			texture.skin = skinId;
			texture.tex = tex;
			texture.mask = mask;
			texture.effectMask = effectMask;
			
			this.m_enemyMonsterCache.Add(texture);
		}
	}

	/// <summary>
	/// モンスター画像をセット
	/// </summary>
	/// <param name="monsterId"></param>
	/// <param name="ut"></param>
	/// <param name="material"></param>
	/// <param name="useEffect"></param>
	public static void SetMonsterTexture(int monsterId, UITexture ut, Material material = null, bool isMyMonster = true, bool useEffect = false , int skinId = 0)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(monsterId);
		int sSkinId = skinId;
		SetMonsterTexture(mmd , ut, material,isMyMonster,useEffect , null , sSkinId);
	}
	
	public static void SetMonsterTexture(userMonsterData umd, UITexture ut, bool useEffect = false)
	{
		userMonsterData tumd = umd;
		bool ttuseEffect = useEffect;
		
		// umd must be non-null. Its skin is used only when SkinChanged is set.
		SetMonsterTexture(umd.MonsterMaster, ut, null, true, ttuseEffect, tumd);
	}

	public static void SetMonsterTexture(gb2PlayerUnit gv2pu, UITexture ut)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(gv2pu.textureMonsterId );
		int skinId = gv2pu.textureSkinId;
		
		SetMonsterTexture(mmd , ut, null, true, false, null , skinId);
	}

	public static void SetMonsterTexture(monsterMasterData mmd, UITexture ut, Material material = null, bool isMyMonster = true, bool useEffect = false , userMonsterData umd = null , int skinId = 0)
	{
		// This applies the same single-cache rule as AddMonsterTextureToCache, so lookup and
		// insert favour the same list.
		if(AssetManager.IsSafeMode()  || !masterDataManager.Instance.useSeparateMonsterCache)
		{
			isMyMonster = true;
		}

		// A null mmd returns without touching ut or material.
		if(mmd == null)
		{
			return;
		}
		
		int monsterId = mmd.MonsterId;
		// inputSkinId stays 0 unless skin detail data was found, so an unknown skin shares the
		// default key (monsterId, 0).
		int inputSkinId = 0;
		MonsterSkinDetailData skinData = null;
		if (skinId > 0)
		{
			skinData = MonsterSkinData.GetSkinDetailData(skinId, monsterId);
			if (skinData != null) inputSkinId = skinId;
		}
		else if (umd != null && umd.SkinChanged == true)
		{
			skinData = MonsterSkinData.GetSkinDetailData(umd.MonsterSkinId, umd.MonsterId);
			if (skinData != null) inputSkinId = umd.MonsterSkinId;
		}

		MonsterTexture monsterTexture = Singleton<MonsterManager>.Instance.GetMonsterTextureFromCache(monsterId , inputSkinId , isMyMonster);
		Texture tex = monsterTexture.tex;
		Texture mask = monsterTexture.mask;
		Texture effectMask = monsterTexture.effectMask;
		
		bool cacheFlg = false;
		
		// キャッシュ未格納か
		if (tex == null )
		{
			// A skin is loaded only on a cache miss. No mask or effect mask is loaded for skins,
			// so those stay null.
			if(skinData != null)
			{
				// スキン画像を使って画像ロード
				int skinMonsterId = MonsterSkinData.GetMonsterIdForAssetBundle(mmd.MonsterCategoryId);
				string skinName = Singleton<MonsterManager>.Instance.GetSkinTextureName(skinMonsterId, skinData.SkinGroupNo, skinData.ImgId);
				string assetBundleName = Singleton<MonsterManager>.Instance.GetSkinTextureAssetBundleName(skinMonsterId, skinData.SkinGroupNo);
				Texture skinTex = AssetManager.LoadGameObject(assetBundleName, skinName, typeof(Texture) , false, false , true,false , null) as Texture;

				// AssetBundleのロード失敗時は通常のロードに切り替え
				if (skinTex != null)
				{
					// cacheFlg marks a fresh load, so cache hits are not added again.
					tex = skinTex;
					cacheFlg = true;
				}
			}
		}
		
		// The default art also loads when a skin texture fails. It is then cached under
		// inputSkinId, so later calls for that skin get the default art from the cache without
		// trying the skin again.
		if(tex == null)
		{
			string figName = "monster_" + monsterId.ToString("D4");
			string figMask = figName + "_a";
			string figEffect = figName + "_e";
			
			// This loads every texture at the path and picks them by name. For id 5 the names are
			// "monster_0005", "monster_0005_a" as the mask and "monster_0005_e" as the effect
			// mask; other names are ignored.
			UnityEngine.Object[] objs = AssetManager.LoadAllGameObject("Images/QuestMonster/" + figName, typeof(Texture) , false , false , true, false , null);
			
			if (objs != null)
			{
				for (int i = 0; i < objs.Length; ++i)
				{
					if(objs[i].name == figName)
					{
						tex = objs[i] as Texture;
					}
					else if(objs[i].name == figMask)
					{
						mask = objs[i] as Texture;
					}
					else if(objs[i].name == figEffect)
					{
						effectMask = objs[i] as Texture;
					}
				}
				
				// This is set whenever objects came back, even if no name matched; the check below
				// still requires tex.
				cacheFlg = true;
			}
		}
		
		if (cacheFlg && tex != null)
		{
			Singleton<MonsterManager>.Instance.AddMonsterTextureToCache(monsterId , inputSkinId , tex , mask, effectMask , isMyMonster);
		}
		
		// セット開始
		if (tex != null)
		{
			// マテリアルとUITEXTUREの処理分け
			if (material != null)
			{
				// A material takes precedence, so ut is not updated when both are passed.
				material.mainTexture =tex;
				
				//HACK:Sspriteの中に埋め込むSubTextureのセットがこれでいいか不明
				if(material.HasProperty("_Mask"))
				{
					material.SetTexture("_Mask", mask);
				}
			}
			else if(ut != null)
			{
				ut.mainTexture = tex;
				
				ut.subTexture = mask;
				
				// Premium art with useEffect gets the effect material. useEffect on other art
				// clears ut.material to remove an earlier effect, and without useEffect the
				// material is left alone.
				if (useEffect && mmd.PremiumFlg) 
				{
					//キラモンスターの絵ならキラモンスター用に
					SpEffectSet(ut , mmd.Attribute , effectMask);
				}
				else if (useEffect) 
				{
					ut.material = null;
				}
			}
		}
		// テクスチャ見つからにゃい
		else 
		{
			if(material != null)
			{
				// Neither cache is filled when nothing loads; only the default illustration is
				// shown.
				material.mainTexture = comDefaultMonsterTexture;
			}
			else if(ut != null)
			{
				ut.mainTexture = comDefaultMonsterTexture;
			}
		}
	}

	/// <summary>
	/// ;kirakira
	/// </summary>
	/// <param name="ut"></param>
	/// <param name="attribute"></param>
	/// <param name="effectMask"></param>
	private static void SpEffectSet(UITexture ut, int attribute, Texture effectMask) 
	{
		//エフェクトのマスク（モンスターの絵に沿ったハイライト）
		if(m_commonMonsterMaskTex == null)
		{
			// This static texture, and the per-attribute textures below, are shared by all calls
			// and loaded once each.
			m_commonMonsterMaskTex = AssetManager.GetMonsterEffectTexture("CommonMask");
		}

		//属性別エフェクトのテクスチャをキャッシュ
		if (!m_monsterEffectTexDic.ContainsKey(attribute))
		{
			m_monsterEffectTexDic.Add(attribute, AssetManager.GetMonsterEffectTexture("MonsterEffect_" + attribute));
		}

		// When the template material is null, ut keeps its current material.
		if (m_SpMonsterMaterial != null)
		{
	        //神マテリアル
			Debug.Log("#=#=# 3");
			//マテリアルのMaskを書き換えて、ut.materialで置き換え
			m_SpMonsterMaterial.SetTexture("_Mask",  effectMask);
			// The template's _Mask is overwritten on each call and then copied, so each UITexture
			// gets its own material instance with this mask, and earlier copies are not affected.
			ut.material = (Material) GameObject.Instantiate(m_SpMonsterMaterial);
		}
	}

	public static Coroutine SetMonsterTextureWithDL(userMonsterData umd, UITexture ut, int skinId = 0,  bool useEffect = false)
	{
		// A null umd returns null without starting anything.
		if (umd == null) return null;
		return SetMonsterTextureWithDL(umd.MonsterMaster, ut, umd, skinId, useEffect);
	}

	public static Coroutine SetMonsterTextureWithDL(monsterMasterData mmd, UITexture ut,userMonsterData umd = null ,int skinId = 0 , bool useEffect = false)
	{
		int monsterId = 0;
		int sSkinId = 0;
		// The monster id comes from umd first, then from mmd; if both are null it is 0.
		if (umd != null) monsterId = umd.MonsterId;
		else if (mmd != null) monsterId = mmd.MonsterId;
		// Skin id指定あれば優先
		if (skinId > 0) sSkinId = skinId;
		else if (umd != null) sSkinId = umd.MonsterSkinId;
		// An explicit skinId wins. Otherwise the user's skin id is used whether or not SkinChanged
		// is set.
		return SetMonsterTextureWithDL (monsterId, ut, sSkinId, useEffect, null);
	}
}
