/*
 * Keeps the GameObject this component sits on alive across scene loads.
 */
using UnityEngine;

namespace ZenveVio {
    public sealed class DontDestroyOnLoad : MonoBehaviour {

        //  Special.

        private void Awake() => Object.DontDestroyOnLoad(gameObject);

    }
}
