/*
 * Interns key pairs. GetKey hands back one shared T instance for each distinct (first, second)
 * pair. It builds the instance through CreateInstance on the first request and caches it in a
 * static dictionary keyed by the first key.
 */
using System.Collections.Generic;

/// <summary>
/// 複数キーの Key を生成するための抽象クラス.
/// 
/// 複数キーのクラスを作るときは, フィールド
/// FirstKey と SecondKey を private として実装して、
/// publicメソッドGetKeyで取得してください.
/// </summary>
/// <typeparam name="T">継承するクラス</typeparam>
/// <typeparam name="K1">1つめのキー</typeparam>
/// <typeparam name="K2">2つめのキー</typeparam>
public class AbstractMultiKey<T, K1, K2> where T : AbstractMultiKey<T, K1, K2>, new() {
    protected K1 FirstKey;
    protected K2 SecondKey;

    /// <summary>
    /// Static fields are separate for each closed generic type, so every subclass gets its own
    /// cache. Each list holds all the second keys seen so far for one first key.
    /// </summary>
    private static Dictionary<K1, List<T>> KeyDic = new Dictionary<K1, List<T>>();

    public static T GetKey(K1 firstKey, K2 secondKey) {
        if (KeyDic.ContainsKey(firstKey)) {
            foreach (var key in KeyDic[firstKey]) {
                if (key.SecondKey.Equals(secondKey)) {
                    return key;
                }
            }
            // Example: GetKey(1, "a") followed by GetKey(1, "b") adds a second instance to the
            // list for key 1. Calling GetKey(1, "a") again then returns the first instance.
            var newKey = CreateInstance(firstKey, secondKey);
            KeyDic[firstKey].Add(newKey);

            return newKey;
        }

        {
            var newKey = CreateInstance(firstKey, secondKey);
            KeyDic[firstKey] = new List<T> { newKey };

            return newKey;
        }
    }

    private static T CreateInstance(K1 firstKey, K2 secondKey) {
        var instance = new T();
        instance.FirstKey = firstKey;
        instance.SecondKey = secondKey;
        return instance;
    }
}
