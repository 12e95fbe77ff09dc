/*
 * Declares an attribute whose constructor accepts a Type but keeps nothing from it.
 */
using System;
using AOT;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}
