/*
 * Shows rarity as a row of stars. Awake builds starSets, where index maxStars-1 holds the slot
 * objects for a row of that length, and places a star prefab instance under every slot in
 * stars_all. ShowStarsNumMax picks a row, hides it, and raises numStars stars one after another.
 * ShowStarsNumMaxNew shows the stars without that cascade and raises only the newest one. Hide and
 * ChangeStarType act on every slot in stars_all, not just the current row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RarityStars : MonoBehaviour {
    [SerializeField]
    private Transform RarityStarPrefab;

	[SerializeField] private GameObject[] stars_all;

	[SerializeField] private GameObject[] stars_1;
	[SerializeField] private GameObject[] stars_2;
	[SerializeField] private GameObject[] stars_3;
	[SerializeField] private GameObject[] stars_4;
	[SerializeField] private GameObject[] stars_5;
	[SerializeField] private GameObject[] stars_6;
	[SerializeField] private GameObject[] stars_7;

	// 桁数に応じて切り替えるためのリスト
	private List<GameObject[]> starSets;

	// 現在有効な星 {stars_x}
	private GameObject[] currentStars = null;

	void Awake () {
		// 星ヘルパーを生成して配置する。

		// 桁数に応じて切り替えるためのリスト生成
		starSets = new List<GameObject[]>() {
			stars_1,
			stars_2,
			stars_3,
			stars_4,
			stars_5,
			stars_6,
			stars_7,
		};
		
		for (int i = stars_all.Length - 1; i >= 0; i--) {
			GameObject tmp = stars_all[i];
			// Each slot gets its own prefab instance, reset to the slot's origin, identity
			// rotation and unit scale, so later GetComponentInChildren calls find a Star under
			// each slot.
			Transform t = Instantiate( RarityStarPrefab );
			t.parent = tmp.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		
	}
	
	/**
	* 引数で渡されたレア度を星の数で表してアニメーション付きで表示する。
	*/
	public void ShowStarsNumMax( int numStars, int maxStars ){
		// Accepted range is 1 <= numStars <= maxStars <= 7; for example, maxStars 7 selects
		// stars_7 at index 6.
		if( maxStars < numStars
			|| numStars < 1
			|| maxStars > 7 ) {
			Debug.LogError( "star or max star count error" );
			return;
		}

		// 桁数に応じて星配列を取得する
		currentStars = starSets[(maxStars - 1)];
		if( currentStars == null ) {
			Debug.LogError( "no current stars" );
			return;
		}

		// 全ての星を消す
		for( int i = 0; i < currentStars.Length; i++){
			GameObject sobj = currentStars[i];
			Star sh = sobj.GetComponentInChildren<Star>();
			sh.Show(false);
		}
		
		// Stars appear 0.1 s after the call and then one every 0.2 s, so with 3 stars the third
		// rises at 0.5 s.
		StartCoroutine( AnimateStars( numStars ) );
	}
	
	/**
	* 引数で渡されたレア度を星の数で表して、最後にアニメーションする。
	*/
	public void ShowStarsNumMaxNew( int numStars, int maxStars ){
		if( maxStars < numStars
			|| numStars < 1
			|| maxStars > 7 ) {
			Debug.LogError( "star or max star count error" );
			return;
		}
		
		// 桁数に応じて星配列を取得する
		currentStars = starSets[(maxStars - 1)];
		if( currentStars == null ) {
			Debug.LogError( "no current stars" );
			return;
		}
		
		
		// とりあえず新しい「★」にアニメーションをつけるかどうか判別する
		bool isAniStar = true;
		// When the row is full, all stars show at once and nothing animates.
		if( numStars == maxStars ){
			isAniStar = false;
		}
		
		// 星の表示を切り替える
		for( int i = 0; i < currentStars.Length; i++){
			GameObject sobj = currentStars[i];
			Star sh = sobj.GetComponentInChildren<Star>();
			
			// 新★でない、通常の★表示は(numStars) 個
			// 新★アニメーションをつける場合は(numStars - 1) 個
			int starShowingNum = numStars;
			// Example: numStars 3 with maxStars 5 shows slots 0 and 1 directly, and
			// RaiseNewStar(2) raises the third star after 0.5 s.
			if( isAniStar ){
				starShowingNum = numStars - 1;
			}
			
			// 星を表示するかどうか
			sh.Show(i < starShowingNum);

			// アニメーションがない（フォント表示でさくっとできる）場合はここで処理終わり
			if( !isAniStar ){
				continue;
			}
			
			// アニメーションがいる場合は、表示位置が一致したら
			if( i == ( numStars - 1 ) ){
				// 星を上にあげる
				StartCoroutine( RaiseNewStar( i ) );
			}
		}
	}

	/**
	* 現在出ている星を全て消す
	*/
	public void Hide(){
		HideAllStars();
	}

	/**
	 * 描画されている星を全て消す
	 */
	private void HideAllStars(){
		if( stars_all == null ) {
			return;
		}
		
		for( int i = 0; i < stars_all.Length; i++ ){
			GameObject sobj = stars_all[i];
			Star s = sobj.GetComponentInChildren<Star>();
			if( s == null ) {
				continue;
			}
			
			s.Hide();
		}
	}
	
	/**
 	* 星にアニメーションを順番につける <br>
 	* 
 	* アニメーション先の現在ある星にアニメーションをつける
 	*/
	IEnumerator AnimateStars( int numStars ) {
		// 上がる前に小休止
		yield return new WaitForSeconds( 0.1f );
		
		for (int i = 0; i < numStars; i++){
			// Reads currentStars as it stands at each step, so a Show call made during the waits
			// changes which row is animated.
			GameObject sobj = currentStars[i];
			if( (i + 1) <= numStars ){
				Star sh = sobj.GetComponentInChildren<Star>();
				
				sh.Raise();
				
				
				// 止まって
				yield return new WaitForSeconds( 0.2f );
			}
		}
	}
	
	/**
 	* 新しく出す星にアニメーションをつける <br>
 	* 
 	* num: 左から何番目にする星か
 	*/
	IEnumerator RaiseNewStar( int num ){
		// 上がる前に小休止
		yield return new WaitForSeconds( 0.5f );
		
		RaiseStar( num );
	}
	
	/**
 	* 星アニメーション
 	*/
	private void RaiseStar( int starNum ){
		GameObject s = currentStars[starNum];
		Star sh = s.GetComponentInChildren<Star>();
		sh.GetComponentInChildren<Star>().Raise();
	}
	
	
	/**
 	* 星タイプを一斉に変更
 	*/
	public void ChangeStarType( Star.RARITY_STAR_TYPE type ) {
		for( int i = 0; i < stars_all.Length; i++){
			GameObject sobj = stars_all[i];
			Star sh = sobj.GetComponentInChildren<Star>();
			// Slots without a Star are skipped.
			if( sh == null ) {
				continue;
			}

			// 星タイプを変更
			sh.Type = type;
		}
	}
}
