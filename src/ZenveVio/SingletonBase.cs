/*
 * Abstract base of Singleton<T> that supplies the Initialize hook run after each load.
 */
using UnityEngine;

namespace ZenveVio {
    public abstract class SingletonBase : ScriptableObjectResettable {
        //  Internal.

        protected virtual void Initialize() { }
    }
}
