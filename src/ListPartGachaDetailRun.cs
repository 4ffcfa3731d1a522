
/// <summary>
/// ガチャ詳細の「引く」部品。価格・回数・VIP カードの表示と引くボタンは簡易版 (ListPartGachaDetailSimple) と同じで、
/// プレハブの見た目だけが違う。
/// </summary>
public class ListPartGachaDetailRun : ListPartGachaDetailSimple
{
}
