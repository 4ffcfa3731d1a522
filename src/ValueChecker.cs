/*
 * Extension methods that apply a projection to a value and return a default when it yields null or
 * throws, logging the exception message.
 */
using System;

public static class ValueChecker
{
    public static TOut Check<TIn, TOut>(this TIn input, Func<TIn, TOut> projection, TOut defaultValue)
    {
        try
        {
            var value = projection(input);
            // For a non-nullable value type this test is never true, so there the default applies
            // only on exceptions.
            if (value == null) value = defaultValue;
            return value;
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogError(e.Message);
            return defaultValue;
        }
    }

    public static TOut Check<TIn, TOut>(this TIn input, Func<TIn, TOut> projection)
    {
        return Check(input, projection, default(TOut));
    }
}
