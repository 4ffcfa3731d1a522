/*
 * Draws a row of page dots inside an NGUI grid and lights the one for the current page. Initialize
 * must run first because it creates the dot list. BuildIndicator then clones the Bulb prefab,
 * clears the grid, parents the clones and lights the first. UpdateIndicator repaints every dot and
 * plays a swipe sound only when the index changes. AddSubIndicator grows or trims the list at its
 * end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageIndicator : UICommonWidget {
    [SerializeField]
    private GameObject Bulb;
    [SerializeField]
    private UIGrid Grid;

    /// <summary>
    /// BuildIndicator overwrites the off color according to IndicatorType.
    /// </summary>
    private Color ON_COLOR = Color.white;
    private Color OFF_COLOR = Color.gray;

    public enum INDICATOR_TYPE
    {
        NOMAL,
        GACHA_TAB,
    }

    // Call BuildIndicator only with dummy count reference
    public int BulbCount { get { return bulbCount; } set { bulbCount = value; } }

    // Child list has to be clear when game and builder instance change
    private List<GameObject> m_Childs;

    /// <summary>
    /// Read only to decide whether UpdateIndicator plays the swipe sound; the colors are repainted
    /// regardless.
    /// </summary>
    private int LastIndicatedBulb = 0;
    private int bulbCount = 0;
    
    // インジケーターの種類
    private INDICATOR_TYPE m_type = INDICATOR_TYPE.NOMAL;

    public INDICATOR_TYPE IndicatorType
    {
        get
        {
            return m_type;
        }
        set
        {
            this.m_type = value;
        }
    }


    public override void Initialize(System.Collections.Generic.Dictionary<string, object> data,
       System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        m_Childs = new List<GameObject>();
        bulbCount = 0;
    }

    // Ussualy called from child classes
    public void BuildIndicator(int BulbCount  , int depth = 20,bool useSoundEffect = true,MonoBehaviour mono = null)
    {
        if (this.IndicatorType == INDICATOR_TYPE.NOMAL)
        {
            OFF_COLOR = Color.gray;
        }
        else
        if (this.IndicatorType == INDICATOR_TYPE.GACHA_TAB)
        {
            // If the texture is missing, the prefab keeps its texture and OFF_COLOR keeps its
            // previous value.
            Texture texture = (Resources.Load(("Bulb_Gacha")) as Texture);

            if (texture != null) { 
                this.Bulb.GetComponent<UITexture>().mainTexture = texture;

                OFF_COLOR = Color.black;
            }
        }

        m_useSoundEffect = useSoundEffect;
        UIPanel thisPanel = this.gameObject.GetComponent<UIPanel>();
        thisPanel.depth = depth;
        for (int i = 0; i < BulbCount; i++)
        {
            GameObject bulb =
                Instantiate(Bulb);           
            m_Childs.Add(bulb);
            bulbCount++;
        }
        // Runs after the clones are made but before they are parented, so only dots already in the
        // grid are destroyed.
        Remove();
        foreach(GameObject child in m_Childs) {
            NGUITools.AddChildWithoutInstantiate(Grid.gameObject, child);
        }
        if (mono == null)
        {
            // Reposition runs now and again one frame later, since Unity destroys the removed dots
            // only at the end of the frame and the first pass still counts them.
            StartCoroutine(RepositionWait());
        }
        else
        {
            // Starting the coroutine on mono ties its lifetime to that behaviour instead of this
            // widget.
            mono.StartCoroutine(RepositionWait());
        }
        if (m_Childs.Count > 0)
        {
            m_Childs[0].GetComponent<UITexture>().color = ON_COLOR;
        }
    }

    IEnumerator RepositionWait()
    {
        Grid.Reposition();
        yield return null;
        Grid.Reposition();
    }

    private bool m_useSoundEffect = true;
    public void UpdateIndicator(int BulbIndex,
        bool _isPlaySe = true)
    {
        if (LastIndicatedBulb != BulbIndex)
        {
            // SE
            if (m_useSoundEffect && _isPlaySe)
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SWIPE, false, false, 3);
            }

            
            LastIndicatedBulb = BulbIndex;
        }
        for (int i = 0; i < m_Childs.Count; i++)
        {
            UITexture image = m_Childs[i].GetComponent<UITexture>();
            // An index outside 0 to Count-1 leaves every dot in the off color.
            image.color = i == BulbIndex ? ON_COLOR : OFF_COLOR;
        }
    }


    /// <summary>
    /// Add or Subtract indicator
    /// </summary>
    /// <param name="_addNum"></param>
    public void AddSubIndicator(int _addNum)
    {
         if(_addNum == 0){
            return;
        }
        else if (_addNum > 0)
        {
            AddIndicator(_addNum);
        }
        else
        {
            SubIndicator(-(_addNum));
        }
    }



    private void AddIndicator(int AddNum)
    {
        for (int i = 0; i < AddNum; i++)
        {
            // Clones the first existing dot, copying its current texture and color, and falls back
            // to the prefab when the list is empty.
            GameObject bulb =
                Instantiate(m_Childs.Count > 0 ? m_Childs[0] : Bulb) as GameObject;
            m_Childs.Add(bulb);
            bulbCount++;
        }
        for (int i = m_Childs.Count - AddNum; i < m_Childs.Count; i++)
        {
            NGUITools.AddChildWithoutInstantiate(Grid.gameObject, m_Childs[i]);
        }
        Grid.Reposition();
    }

    private void SubIndicator(int SubNum)
    {
        int child_counts = m_Childs.Count;
        // Example: 5 dots and SubNum 3 give SubStart 2, removing dots 2 to 4 and keeping 0 and 1;
        // a SubNum above the count clamps to 0 and removes all.
        int SubStart = child_counts - SubNum;
        if (SubStart < 0)
            SubStart = 0;
        List<GameObject> NewChildList = new List<GameObject>();
        for (int i = 0; i < child_counts; i++)
        {
            if (i >= SubStart)
            {
                // Detached from the grid first because Destroy is deferred, so the Reposition
                // below lays out only the kept dots.
                Grid.RemoveChild(m_Childs[i].transform);
                Object.Destroy(m_Childs[i]);
            }
            else
            {
                NewChildList.Add(m_Childs[i]);
            }
        }
        m_Childs = NewChildList;
        bulbCount = m_Childs.Count;
        Grid.Reposition();
    }




    public void GridReposition()
    {
        Grid.Reposition();
    }


    public void AdjustPosition(float x = 0, float y = 0, float z = 0)
    {
        this.transform.localPosition = new Vector3(x, y, z);
    }
    
    private void Remove()
    {
        foreach (Transform child in Grid.gameObject.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }

}
