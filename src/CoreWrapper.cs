/*
 * Static pass-throughs that forward the account base name and the encrypted external id with its
 * IV to LobiCoreBridge, adding no logic of their own.
 */
using Kayac.Lobi.SDK;
using UnityEngine;

public class CoreWrapper : MonoBehaviour
{
    // ゲーム名が変わった場合に使われる、Lobiクリエイターに
    // 登録されているベース名をセットしてください。
    public static void SetAccountName(string _name)
    {
        LobiCoreBridge.SetAccountBaseName(_name);
    }

    // アプリの起動時に呼ぶ。
    // _encryptIv … 暗号化に使ったIV
    // _encryptedExternalId … ゲームセンターに登録しているユーザIDを暗号化した文字列
    // _baseName … ゲーム名に対応するアプリ名（Lobiクリエイター設定値）
    public static void PrepareExternalId(string _encryptedExternalId, string _encryptIv, string _baseName)
    {
        LobiCoreBridge.PrepareExternalId(_encryptedExternalId, _encryptIv, _baseName);
    }
}
