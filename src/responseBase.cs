/*
 * Empty base class that every response_ parser here derives from; it holds no state.
 */
using UnityEngine;

public class responseBase
{
    public responseBase()
    {
    }
}
