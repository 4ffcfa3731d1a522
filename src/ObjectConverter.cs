/*
 * Conversions from untyped object values into lists, dictionaries, strings, ints and typed arrays;
 * the list and dictionary forms copy the entries into new collections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class ObjectConverter
{
    public static List<object> ObjToList(object _obj)
    {
        // The cast throws if the value is not an IList; ObjToDic behaves the same way for
        // IDictionary.
        IList objList = (IList)_obj;
        List<object> lists = new List<object>();

        foreach (object obj in objList)
        {
            lists.Add(obj);
        }

        return lists;

    }

    public static Dictionary<object, object> ObjToDic(object _obj)
    {
        IDictionary objDic = (IDictionary)_obj;
        Dictionary<object, object> dic = new Dictionary<object, object>();

        foreach (object obj in objDic.Keys)
        {
            dic.Add(obj, objDic[obj]);
        }
        return dic;
    }

    public static string ObjToStr(object _obj)
    {
        if (_obj == null)
        {
            return string.Empty;
        }
        return _obj.ToString();
    }

    public static int ObjToInt(object _obj)
    {
        int num;
        // The text form is parsed first, and 0 is returned when it is not an integer. So null, ""
        // and "3.5" give 0, while "12" or a boxed 12 give 12.
        if (int.TryParse(ObjToStr(_obj), out num))
        {
            return System.Convert.ToInt32(_obj);
        }
        else
        {
            return 0;
        }
    }

    public static T[] object2Array<T>(object obj)
    {
        IEnumerable enumerable = obj as IEnumerable;
        int num = 0;
        foreach (object o in enumerable)
        {
            num++;
        }
        // The source is enumerated twice, once to count and once to fill, so it must yield the
        // same items both times. The (T) cast unboxes exactly, so a boxed long cast to int throws.
        T[] array = new T[num];
        num = 0;
        foreach (object o in enumerable)
        {
            array[num] = (T)o;
            num++;
        }
        return array;
    }
}
