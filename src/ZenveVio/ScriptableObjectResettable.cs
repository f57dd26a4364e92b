/*
 * Empty abstract ScriptableObject base that SingletonBase, and through it Singleton<T>, derives
 * from.
 */
using UnityEngine;

namespace ZenveVio {
    public abstract class ScriptableObjectResettable : ScriptableObject { }
}
