using System.Collections;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Routes a value to ValidateElement once per element for collections, so element checks like
    /// length or bounds apply to each item.
    /// </summary>
    public abstract class ValidationAttributeIEnumerable : ValidationAttribute
    {
        /// <summary>
        /// Used to evaluate an element, rather than the element collection. This is useful for attributes
        /// that operate on both collections and single element types.
        /// </summary>
        /// <param name="lElement">Element to evaluate.</param>
        /// <param name="lResult">Object used to record erorrs during validation.</param>
        public abstract void ValidateElement(object lElement, ValidationResultBuilder lResult);
        
        /// <see cref="ValidationAttribute.Validate"/>
        public sealed override void Validate(object lInstance, ValidationResultBuilder lResultBuilder)
        {
            if (lInstance == null)
            {
                // Null is passed through as a single element, so each subclass decides whether
                // null is an error; the shown subclasses treat it as nothing to check.
                ValidateElement(lInstance, lResultBuilder);
                return;
            }
            
            // If it's a string, we don't want Validate to perform the per character check.
            if (lInstance is string)
            {
                // Strings are IEnumerable of char, so without this early exit a string rule would
                // be applied to each character.
                ValidateElement(lInstance, lResultBuilder);
                return;
            }

            // If it's not a string, but is an IEnumerable, we want to validate element.
            if (lInstance as IEnumerable is IEnumerable enumerable)
            {
                int index = 0;
                foreach (var element in enumerable)
                {
                    // Each element's errors are reported under its index, for example "Items[2]:
                    // ..."; the using block pops the index even if ValidateElement throws.
                    using (lResultBuilder.PushIndex(index))
                    {
                        ValidateElement(element, lResultBuilder);
                    }

                    index += 1;
                }
            }
            else
            {
                // A single non-collection value is checked as one element with no index on the
                // path.
                ValidateElement(lInstance, lResultBuilder);
            }
        }
    }
}
