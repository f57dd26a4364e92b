using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ZenveVio.Validation
{
    /// <summary>
    /// A ValidationAttribute base type to specify an exact size requirement.
    /// </summary>
    public abstract class SizeBase : ValidationAttribute
    {

        /// <summary>
        /// Size rules live in subclasses; this base only provides GetLength.
        /// </summary>
        public SizeBase(  )
        {
        }

        /// <summary>
        /// Gets the length of the instance provided.
        /// </summary>
        /// <param name="lInstance">The instance whose length will be determined.</param>
        /// <param name="lResultBuilder">Used to report errors when we cannot figure out length.</param>
        /// <returns>The length of the instance provided or null if we cannot get it.</returns>
        protected int? GetLength(object lInstance, ValidationResultBuilder lResultBuilder)
        {
            // if no instance, return null;
            if (lInstance == null)
            {
                // Null gives no length and no error, leaving null checks to NotNull.
                return null;
            }

            // if the instance is string, we cannot determine length... Bork.
            if (lInstance is string)
            {
                // A string is rejected here because counting it as IEnumerable would count
                // characters, which the string rules handle.
                lResultBuilder.LogError("Cannot use Length attribute for string type. Use StrLength instead.");
                return null;
            }

            // Cast object to IEnumerable for length check.
            var instanceCollection = lInstance as IEnumerable;
            if (instanceCollection == null)
            {
                lResultBuilder.LogError( "Cannot enforce length constraint for object that does not implement IEnumerable.");
                return null;
            }

            // Not a collection... enumerate to count a deferred enumerable.
            if (!(instanceCollection is ICollection instanceCollectionCollection))
            {
                // Without ICollection, the only way to get a count is to enumerate everything,
                // which runs any deferred work once.
                int count = 0;
                // ReSharper disable once UnusedVariable - We need to perform enumeration to give accurate count on deferred enumeration.
                foreach (var element in instanceCollection )
                {
                    count += 1;
                }
                return count;
            }

            // ICollection.Count is used directly, without enumerating.
            return instanceCollectionCollection.Count;

        }
    }

    /// <summary>
    /// Defines an attribute to restrict the number of elements in an enumerable type.
    /// NOTE: For deferred enumeration, this attribute has to enumerate the entire collection.
    /// </summary>
    public class Size : SizeBase
    {
        private int m_Size;

        /// <summary>
        /// Sets the size of this attribute.
        /// </summary>
        /// <param name="lSize">The required size.</param>
        public Size(int lSize)
        {
            m_Size = lSize;
        }

        public override void Validate(object lInstance, ValidationResultBuilder lResultBuilder)
        {
            var instanceLength = GetLength( lInstance, lResultBuilder );
            if (!instanceLength.HasValue)
            {
                // GetLength has already logged any error, and null values are skipped.
                return;
            }

            // Length does not match cached length!
            if (m_Size != instanceLength || instanceLength == null)
            {
                // An exact match is required; for example Size(3) on a list of 2 logs "Requires 3
                // elements, has 2".
                lResultBuilder.LogError($"Requires {m_Size} elements, has {instanceLength}");
            }
        }
    }
}
