/*
 * Callback delegate types: one receives a typed SDK result, another a Unity-shown flag.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void HideUnityDelegate(bool isUnityShown);
}
