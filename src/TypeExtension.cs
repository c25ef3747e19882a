/*
 * Tells whether a type equals another type or derives from it.
 */
using System;

public static class TypeExtension
{
    public static bool IsSameOrSubclassOf(this Type type, Type other)
    {
        return type == other || type.IsSubclassOf(other);
    }
}
