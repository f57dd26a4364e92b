namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines a ValidationAttribute that indicates that the field should be validated during the validation step.
    /// </summary>
    public class Validate : ValidationAttributeIEnumerable
    {
        /// <see cref="ZenveVio.Validation.ValidationAttribute.Priority"/>
        public override int Priority => 1000;

        public override void ValidateElement(object lElement, ValidationResultBuilder lResult)
        {
            // Recurses into each element or value with the same builder, so nested paths and
            // errors accumulate in one report; a reference cycle would recurse without end.
            Validator.Validate(lElement, lResult);
        }
    }
}
