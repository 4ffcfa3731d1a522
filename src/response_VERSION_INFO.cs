/*
 * Reads four integer fields of a version reply; the object must not be null, since it is used
 * without a check.
 */
using UnityEngine;

public class response_VERSION_INFO : responseBase {
    public int versionManagerId;
    public int versionManagerType;
    public int osType;
    public int version;

    public response_VERSION_INFO(JSONObject json)
    {
        versionManagerId = json.GetInt("versionManagerId");
        versionManagerType = json.GetInt("versionManagerType");
        osType = json.GetInt("osType");
        version = json.GetInt("version");
    }
}
