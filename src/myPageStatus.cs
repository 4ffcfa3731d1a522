/*
 * Holds two counters, for prizes and information items, both starting at zero. The properties read
 * and write the backing fields directly, with no clamping or checks.
 */
using UnityEngine;

public class MyPageStatus {
    private const int BATDGE_LIMIT_FOR_DISP = 99;

    private int num_prize;
    private int num_info;

    public MyPageStatus() {
        this.num_prize = 0;
        this.num_info = 0;
    }

    public int NumPrize {
        get {
            return this.num_prize;
        }
        set {
            this.num_prize = value;
        }
    }

    public int NumInfo
    {
        get
        {
            return this.num_info;
        }
        set
        {
            this.num_info = value;
        }
    }
}
