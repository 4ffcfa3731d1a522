/*
 * Carries one prize's type, shape and effect into GachaBall.Set. The values are fixed at
 * construction, and effect defaults to None.
 */
using UnityEngine;

public class GachaBallDto {

    public GachaBallDto( GachaBallType type, GachaBallShape shape, GachaBallEffect effect = GachaBallEffect.None ) {
        this.Type   = type;
        this.Shape  = shape;
        this.Effect = effect;
    }
        
    public GachaBallType Type { get;private set; }
    
    public GachaBallShape Shape { get;private set; }
    
    public GachaBallEffect Effect { get;private set; }

} // end class
