/*
 * Holds a transfer code, its expiry time and a separate PC transfer code as strings, all empty at
 * first.
 */
using UnityEngine;

public class TransferData {
    private string transfer_code;
    private string expire_time;
    
    public TransferData() {
        this.transfer_code = string.Empty;
        this.expire_time = string.Empty;
        this.PCTransCode = string.Empty;
    }

    public int UserId {
        get {
            // Not stored here: each read returns the current userId of the APIAgent singleton.
            return APIAgent.Instance.userId;
        }
    }

    public string TransferCode
    {
        get
        {
            return this.transfer_code;
        }
        set
        {
            this.transfer_code = value;
        }
    }

    public string ExpireTime {
        get {
            return this.expire_time;
        }
        set {
            this.expire_time = value;
        }
    }

    public string PCTransCode { get; set; }

    public void DumpLog() {
    }
}
