using System;
using System.Collections;
using UnityEngine;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines an attribute that validates an instance is not null.
    /// Supports collections and can specify collection elements to also be null checked.
    /// </summary>
    public class NotNull : ValidationAttribute
    {
        /// <summary>
        /// When set, every element of a collection must also be non-null; off by default.
        /// </summary>
        private bool m_Elements;
        /// <summary>
        /// When true, a null field is reported; setting it false with Elements true checks only the
        /// elements and lets the field itself be null.
        /// </summary>
        private bool m_Field = true;

        /// <summary>
        /// Attribute constructor.
        /// </summary>
        public NotNull()
        {
        }

        public bool Field
        {
            get { return m_Field; }
            set { m_Field = value; }
        }

        public bool Elements
        {
            get { return m_Elements; }
            set { m_Elements = value; }
        }

        public override void Validate(object lInstance, ValidationResultBuilder lResult)
        {
            bool badInstance;

            // Both null objects and 'fake' null unity objects needs to be checked.
            if (lInstance is UnityEngine.Object unityObject)
            {
                // Unity's overloaded == reports destroyed or unassigned engine objects as null
                // even though the C# reference is not null, so the cast is needed before
                // comparing.
                var unityNull = unityObject == null;
                badInstance = unityNull;
            }
            else
            {
                var nativeNull = lInstance == null;
                badInstance = nativeNull;
            }

            // If bad instance, and we care about the field null... Oops.
            if (badInstance)
            {
                if (m_Field)
                {
                    lResult.LogError("Required field is null.");
                }
                // Returns even when Field is false, since a null value has no elements to inspect.
                return;
            }

            // if we are not checking elements, our job is done.
            if (!m_Elements)
            {
                return;
            }

            // If can't cast to collection, we can't read the individual elements... Uph.
            if (!(lInstance as IEnumerable is IEnumerable instanceCollection))
            {
                // Elements was requested on a type that cannot be enumerated, so the misuse is
                // reported as a validation error.
                lResult.LogError("Cannot evaluate elements of object that does not implement IEnumerable.");
                return;
            }

            // Check individual list elements and report back the null ones.
            int index = 0;
            foreach (object element in instanceCollection)
            {
                using (lResult.PushIndex(index))
                {
                    if (element is UnityEngine.Object unityElement)
                    {
                        var unityNull = unityElement == null;
                        if (unityNull)
                        {
                            lResult.LogError("IEnumerable contained null element.");
                        }
                    }
                    else
                    {
                        var nativeNull = element == null;
                        if (nativeNull)
                        {
                            lResult.LogError("IEnumerable contained null element.");
                        }
                    }

                    index += 1;
                }
            }
        }
    }
}
