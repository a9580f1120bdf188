/*
 * Adds a Component extension that is true when the component is assignable to T.
 */
using UnityEngine;

#pragma warning disable 1591
namespace DG.Tweening
{
public static class DOTweenAnimationExtensions
{
    public static bool IsSameOrSubclassOf<T>(this Component t) { return t is T; }

}

}
#pragma warning restore 1591
