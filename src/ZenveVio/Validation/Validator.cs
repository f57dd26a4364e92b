using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Interface for instances to ensure thier field requirements are fine.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Validates this object instance.
        /// </summary>
        /// <param name="lResult">Result object for reporting errors.</param>
        void Validate(ValidationResultBuilder lResult);
    }

    /// <summary>
    /// Static class to validate fields within an object. Uses the
    /// Validation attribute to validate an instances field content.
    /// </summary>
    public static class Validator
    {

        /// <summary>
        /// Validates the given root object.
        /// </summary>
        /// <param name="lInstance">Object to re-evaluate.</param>
        /// <returns>Results structure, ValidationResult.</returns>
        public static ValidationResult Validate(object lInstance)
        {
            // making a builder at the root. Its opaque to user code.
            var resultBuilder = new ValidationResultBuilder();
            // All errors are gathered into one builder before the immutable result is built.
            Validate(lInstance, resultBuilder);
            
            return resultBuilder.Result;
        }

        /// <summary>
        /// Called internally by Validator to emulate recursive calls and provide
        /// feedback to particular in-stance, as well as its fields.
        /// </summary>
        /// <param name="lInstance">The instance to be evaluated.</param>
        /// <param name="lResultBuilder">Result of evaluation.</param>
        internal static void Validate(object lInstance, ValidationResultBuilder lResultBuilder )
        {
            // guard against invalid resultBuilder.
            if (lResultBuilder == null)
            {
                // The message is passed as the parameter name argument of ArgumentNullException.
                throw new ArgumentNullException($"ZenveVio.Validation.Validateor.Validate(...) lResultBuilder is null." );
            }
            
            // Skip validation on null instances.
            if (lInstance == null)
            {
                // A null root or nested value gives no errors here; NotNull on the field is what
                // reports it.
                return;
            }
            
            // Push the parent object pathing info onto the result for context.
            using (lResultBuilder.PushObject(lInstance))
            {
                // Get all members, including ones in parent classes.
                var fields = new List<FieldInfo>();
                for (var type = lInstance.GetType(); type != null; type = type.BaseType)
                {
                    fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                }
    
                // Private fields are included, also those declared in base classes, so rules on
                // them are checked.
                foreach (var field in fields)
                {
                    using (lResultBuilder.PushField(field))
                    {

                        //get the Validation Attribute for each member.
                        var validationFields = field.GetCustomAttributes(typeof(ValidationAttribute), true)
                            .Select(lAttribute => lAttribute as ValidationAttribute)
                            .OrderBy( lAttr => lAttr.Priority)
                            .ToArray();
        
                        // Get the fields instance value.
                        var fieldInstance = field.GetValue(lInstance);
        
                        // call into the Validation attribute with instance for data-driven approach.
                        foreach (var attribute in validationFields)
                        {
                            // Every attribute runs even after an earlier one fails, so one field
                            // can log several errors.
                            attribute.Validate( fieldInstance, lResultBuilder );
                        }
                    }
                }
                
                // If our instance is validatable, validate it for further data-driven eval..
                if ( lInstance is IValidatable validatable )
                {
                    // Runs after all field checks and under the object's path, so custom errors
                    // appear as "Obj: ...".
                    validatable.Validate( lResultBuilder );
                }

            }
        }
    }
}
