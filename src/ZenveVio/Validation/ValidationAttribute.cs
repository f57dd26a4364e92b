using System;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines an attribute to use with the Validation library.
    /// </summary>
    public abstract class ValidationAttribute : Attribute
    {
        /// <summary>
        /// Validates the given instance invoking the lResultBuilder
        /// to indicate results of validation.
        /// </summary>
        /// <param name="lInstance">Instance be evaluated.</param>
        /// <param name="lResultBuilder">Object used to report errors during failure.</param>
        public abstract void Validate(object lInstance, ValidationResultBuilder lResultBuilder);

        /// <summary>
        /// Defines priority of validation. Lower priority validators are called 
        /// before higher priority ones.
        /// </summary>
        public virtual int Priority
        {
            get
            {
                // Attributes with equal priority keep their declaration order, since the ordering
                // in Validator is a stable sort; Validate uses 1000 so nested objects are checked
                // after field-level rules.
                return 500; // a nice default.
            }
        }
    }
}
