/*
 * Builds a hint view of a puzzle board by turning an underscore-separated board string into stone
 * objects, laid out in a six-column grid beside a template object. Initialize first destroys any
 * earlier stones, then creates the cache list. SetRockFormation adds every stone it creates to
 * that list, so Initialize must run before a board is built. ResetData destroys the cached stones
 * and drops the list, and OnFinal calls it. _getColor turns an attribute digit into a board colour
 * for change-type stones.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @file UIAdventHint.cs
 * @brief 冒険ヒント
 */
public class UIAdventHint : UIWindow
{
    /// <summary>
    /// Horizontal step between neighbouring cells, in the template's local units: a stone in column
    /// 3 sits 3 * 77 = 231 to the right of the template.
    /// </summary>
    private const float ROCK_WIDTH = 77.0f;
    /// <summary>
    /// Vertical step between rows. Offsets add Vector3.up times the row, so each later row of six
    /// cells is stacked this far above the previous one.
    /// </summary>
    private const float ROCK_HEIGHT = 78.0f;    // 石ウィンドウサイズ

	/**
	 * 石パネルアイコンキャッシュ
	 */
	private List<GameObject> m_stoneIcons;

    /**
     * 初期化
     */
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Destroys stones left from an earlier board, if a cache exists, before a fresh empty list
        // replaces it below.
        ResetData();

		// キャッシュ配列初期化
		m_stoneIcons = new List<GameObject>();
    }

    /**
     * 石盤面生成
     */
    protected void SetRockFormation(GameObject rockTemplate, string puzzleBoard)
    {
        // Without a template there is no parent or origin to place stones against, so nothing is
        // built; a null board string likewise builds nothing.
        if (null == rockTemplate)
        {
            return;
        }

        if (null != puzzleBoard)
        {
            // 石生成
            string[] puzzleBoards = puzzleBoard.Split('_');
            // Each token is one cell in row-major order: index i lands in row i / 6 and column i %
            // 6. For "1_0_0_0_0_0_0_0_2", token 8 is "2": row 1, column 2, so its offset from the
            // template is (154, 78).
            for (int i = puzzleBoards.Length - 1; i >= 0; --i)         // 生成元での計算方法の関係で14～0で降っていく
            {
                // A "0" token is an empty cell. An empty token, such as the one between the two
                // underscores of "1__2", fails both length tests below and is skipped as well.
                if (puzzleBoards[i] != "0")
                {
                    // A one-character token is the stone kind itself and selects the prefab
                    // Stone_<token>, with no pieces, colours or sprite changes.
                    if (puzzleBoards[i].Length == 1)  // 文字が一桁
                    {
                        //生成位置計算 ※ターンで入れ変わるパターンはなしとする
                        float posYNum = (i / 6) * ROCK_HEIGHT;
                        float posXNum = (i % 6) * ROCK_WIDTH;

                        // 石生成
                        GameObject obj = Resources.Load<GameObject>("UIPrefabs/Stones/Stone_" + puzzleBoards[i]);
                        if (obj != null)
                        {
                            obj = Instantiate(obj);
                        }
                        // Stones become siblings of the template, so their localPosition offsets
                        // are measured in the same space as the template's own position.
                        obj.transform.parent = rockTemplate.transform.parent;
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = rockTemplate.transform.localPosition + Vector3.right * posXNum + Vector3.up * posYNum;
                        obj.SetActive(true);
                        // キャッシュ追加
                        m_stoneIcons.Add(obj);
                    }
                    // 文字が2桁以上はその他石
                    else if (puzzleBoards[i].Length > 1)
                    {
                        // Longer tokens are read as a kind character, then a digit, then an
                        // optional third digit: "K3" is kind K with number 3. The second character
                        // must be a digit, since int.Parse throws FormatException otherwise. A
                        // kind of '0' creates nothing.
                        char type = puzzleBoards[i][0];
                        char number = puzzleBoards[i][1];
                        int targetNum = int.Parse(number.ToString());
                        if (type != '0')
                        {
                            // 石の種類がランダム
                            if (targetNum == 0)
                            {
                                // Integer Random.Range excludes its upper bound, so a number of 0
                                // becomes one of 1 to 5.
                                targetNum = UnityEngine.Random.Range(1, 6);
                            }

                            //生成位置計算 ※ターンで入れ変わるパターンはなしとする
                            float posYNum = (i / 6) * ROCK_HEIGHT;
                            float posXNum = (i % 6) * ROCK_WIDTH;

                            // 石生成
                            GameObject obj = Resources.Load<GameObject>("UIPrefabs/Stones/Stone_" + type);
                            // Here the prefab comes from the kind character alone, e.g. Stone_K
                            // for "K3"; the number only feeds the pieces, colours and sprites set
                            // up below.
                            if (obj != null)
                            {
                                obj = Instantiate(obj);
                            }
                            obj.transform.parent = rockTemplate.transform.parent;
                            obj.transform.localScale = Vector3.one;
                            obj.transform.localPosition = rockTemplate.transform.localPosition + Vector3.right * posXNum + Vector3.up * posYNum;
                            obj.SetActive(true);


                            // Each optional child slot (Piece, Core_Piece, Change_Piece) is filled
                            // only if the stone prefab has it, so one stone can receive several.
                            if (obj.transform.FindChild("Piece") != null)
                            {
                                GameObject pieceObj = obj.transform.FindChild("Piece").gameObject;
                                // The piece prefab is chosen by the number, e.g. Piece_3, and
                                // placed at the slot's origin. As a child of the stone, it is
                                // destroyed along with the stone in ResetData.
                                GameObject piece = Resources.Load<GameObject>("UIPrefabs/Stones/Piece_" + targetNum.ToString());
                                if (piece != null)
                                {
                                    piece = Instantiate(piece);
                                    piece.transform.parent = pieceObj.transform;
                                    piece.transform.localScale = Vector3.one;
                                    piece.transform.localPosition = Vector3.zero;
                                }
                            }
                            if (obj.transform.FindChild("Core_Piece") != null)
                            {
                                GameObject pieceObj = obj.transform.FindChild("Core_Piece").gameObject;
                                GameObject piece = Resources.Load<GameObject>("UIPrefabs/Stones/Core_Piece_" + targetNum.ToString());
                                // As in the "Piece" branch, a missing Core_Piece prefab leaves the
                                // slot empty.
                                if (piece != null)
                                {
                                    piece = Instantiate(piece);
                                    piece.transform.parent = pieceObj.transform;
                                    piece.transform.localScale = Vector3.one;
                                    piece.transform.localPosition = Vector3.zero;
                                }
                            }

                            if (obj.transform.FindChild("Change_Piece") != null)
                            {
                                // beforeAttr re-parses the raw second character, so a random
                                // number chosen above does not affect it. The after colour uses
                                // the optional third character and defaults to 0, the none type;
                                // with digits 2 and 5 the sprites are tinted blue then purple.
                                int beforeAttr = int.Parse(number.ToString());
                                int afterAttr = 0;
                                if (puzzleBoards[i].Length > 2)
                                {
                                    char attr = puzzleBoards[i][2];
                                    afterAttr = int.Parse(attr.ToString());
                                }

                                UISprite before = obj.transform.Find("Change_Piece").FindChild("Change_Piece_Before").GetComponent<UISprite>();
                                before.color = _getColor(beforeAttr);
                                UISprite after = obj.transform.Find("Change_Piece").FindChild("Change_Piece_After").GetComponent<UISprite>();
                                after.color = _getColor(afterAttr);

                            }

                            //転石のサイン
                            if (string.Empty + type == "K")
                            {
                                UISprite stone = obj.GetComponent<UISprite>();
                                if (stone != null)
                                {
                                    stone.spriteName = "battle_transformS_" + targetNum;
                                }
                            }
                            // An 'L' kind picks its sprite by number from 1, 4, 5, 6 and 8; any
                            // other number leaves imgFile empty and keeps the prefab's sprite.
                            if (string.Empty + type == "L")
                            {
                                UISprite stone = obj.GetComponent<UISprite>();
                                if (stone != null)
                                {
                                    string imgFile = string.Empty;
                                    if (targetNum == 1)
                                    {
                                        imgFile = "img_volcano_rock_S";
                                    }
                                    else if (targetNum == 4)
                                    {
                                        imgFile = "floor_mirror_S";
                                    }
                                    else if (targetNum == 5)
                                    {
                                        imgFile = "floor_curse_S";
                                    }
                                    else if (targetNum == 6)
                                    {
                                        imgFile = "img_mushroom_01_S";
                                    }
                                    else if (targetNum == 8)
                                    {
                                        // Number 8 reads an optional third digit as an attribute;
                                        // only a positive one tints the stone, so "L8" and "L80"
                                        // keep the default colour.
                                        int attr = 0;
                                        if (puzzleBoards[i].Length > 2)
                                        {
                                            attr = int.Parse(puzzleBoards[i][2].ToString());
                                        }
                                        imgFile = "img_book_01_S";
                                        if (attr > 0)
                                        {
                                            stone.color = GameBattle2Constant.instance.getBookPieceAttributeColor((monsterMasterData.MONSTER_ATTRIBUTE)attr);
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(imgFile))
                                    {
                                        stone.spriteName = imgFile;
                                    }
                                }
                            }


                            // キャッシュ追加
                            m_stoneIcons.Add(obj);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 盤面の色取得
    /// </summary>
    private Color _getColor(int attr)
    {
        // Digits 1 to 5 map to red, blue, green, yellow and purple; any other value, including 0,
        // falls back to the none type before the colour lookup.
        gb2Puzzle._PZL_TYPE type = gb2Puzzle._PZL_TYPE._PZL_TYPE_NONE;
        switch (attr)
        {
            case 2: type = gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE; break;
            case 3: type = gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN; break;
            case 1: type = gb2Puzzle._PZL_TYPE._PZL_TYPE_RED; break;
            case 4: type = gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW; break;
            case 5: type = gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE; break;
        }
        return GameBattle2Constant.instance.getAttributeColor(type);
    }

    /**
     * データリセット
     */
    void ResetData()
    {
        // Destroying each cached stone also removes the pieces parented beneath it; the list is
        // then dropped, so a new board needs Initialize to create another.
        if (m_stoneIcons != null)
        {
            for (int i = 0; i < m_stoneIcons.Count; i++)
            {
                Destroy(m_stoneIcons[i]);
            }
            m_stoneIcons = null;
        }
    }

    /**
     * Finalize
     */
    public override void OnFinal()
    {
        base.OnFinal();
        ResetData();
    }

}
