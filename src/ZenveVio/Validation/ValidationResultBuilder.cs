using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ZenveVio.Validation
{
    /// <summary>
    /// Defines class that validation attributes will call against if not validated.
    /// </summary>
    public class ValidationResultBuilder
    {
        /// <summary>
        /// Starts true and only ever becomes false, once any error is logged.
        /// </summary>
        private bool m_Valid;
        /// <summary>
        /// Each entry holds the full path so far, so Peek gives the current location without
        /// joining the whole stack.
        /// </summary>
        private Stack<string> m_Path;

        /// <summary>
        /// Regular expression to get upper case letters or runs of digits.
        /// </summary>
        static readonly Regex s_NameMatchExpression = new Regex(@"[A-Z]|\d+", RegexOptions.Singleline);

        private StringBuilder m_Builder;

        /// <summary>
        /// Convert varable name into something a user can see.
        /// </summary>
        /// <param name="lName"><see cref="FieldInfo.Name"/></param>
        /// <returns>The visible name for this variable.</returns>
        private static string PretifyName( string lName )
        {
            // if name is null, no work to do.
            if ( lName == null )
            {
                // PushField relies on null here to substitute its 'null' placeholder.
                return null;
            }

            // Split on case so something like m_TestString becomes m_Test String...
            var result = s_NameMatchExpression.Replace( lName, ( Match lMatch ) => $" {lMatch}" );

            // if the resulting value starts with the hungarian notation for protected member...
            if ( result.StartsWith( "m_" ) )
            {
                // remove it.
                result = result.Substring( 2 );

                // and remove any whitespace...
                result = result.Trim();
                
                // If this leaves an empy string, just return initial.
                if ( string.IsNullOrEmpty( result )  )
                {
                    // A name that is only "m_" would otherwise become empty, so the raw name is
                    // kept.
                    return lName;
                }
            }

            // return the result.
            return result;

        }

        /// <summary>
        /// Constructor. Marked as internal as the intended recipient is
        /// the Validator, not the user.
        /// </summary>
        internal ValidationResultBuilder()
        {
            m_Valid = true;
            m_Path = new Stack<string>();
            m_Builder = new StringBuilder();
        }

        /// <summary>
        /// Gets path string from top of stack.
        /// </summary>
        private string Path
        {
            get
            {
                // if we have a path, get it.
                if ( m_Path.Count != 0 )
                {
                    // The top entry is the complete joined path, not just the last segment.
                    return m_Path.Peek();
                }

                // otherwise, return empty.
                return "";
            }
        }

        /// <summary>
        /// Gets whether the result state is valid.
        /// </summary>
        public bool Valid => m_Valid;

        /// <summary>
        /// Intermittent type to convert Builder to Result for API restriction.
        /// </summary>
        internal ValidationResult Result => new ValidationResult(Valid, m_Builder?.ToString() );

        /// <summary>
        /// Adds error message to this results.
        /// </summary>
        /// <param name="lMessage">Message with error info</param>
        public void LogError(string lMessage)
        {
            m_Valid = false;
            // With an empty path the line starts with ": ".
            m_Builder.Append(Path);
            m_Builder.Append(": ");
            m_Builder.AppendLine(lMessage ?? "*Missing validation error message*");
        }

        /// <summary>
        /// Push an object reference onto the validation result path for the purpose of diagnostics
        /// and development.
        /// </summary>
        /// <param name="lInstance">Instance being pushed.</param>
        /// <returns>Method use is safe in using calls.</returns>
        internal PopDisposable PushObject( object lInstance )
        {
            // Convert into a string for storage.
            string objectString = lInstance?.ToString() ?? "'null'";
            
            // If we have no object path, go straight to this object.
            if ( string.IsNullOrEmpty(Path) )
            {
                // Every push must be paired with disposal of the returned PopDisposable, or later
                // errors carry a stale path.
                m_Path.Push( objectString );
            }
            // Otherwise, we need to combine the two.
            else
            {
                // Produces paths like "Obj / Child" for nested objects; Validator pushes an object
                // and then its fields, giving "Obj.Field".
                m_Path.Push( $"{Path} / {objectString}" );
            }

            return AutoPop;
        }

        internal PopDisposable PushField( FieldInfo lField )
        {
            // Get field string as readable string.
            string objectString = PretifyName( lField?.Name ) ?? "'null'";
            
            // If we have no object path, go straight to this object.
            if ( string.IsNullOrEmpty(Path) )
            {
                m_Path.Push( objectString );
            }
            // Otherwise, we need to combine the two.
            else
            {
                // The name is recomputed here rather than reusing objectString; both give the same
                // text.
                m_Path.Push( $"{Path}.{PretifyName(lField?.Name) ?? "'null'"}" );
            }

            return AutoPop;
        }

        internal PopDisposable PushIndex( int lIndex )
        {
            // If we don't have a path, use bracket notation.
            if ( string.IsNullOrEmpty(Path) )
            {
                // An index with no parent path starts the path on its own, as in "[0]".
                m_Path.Push( $"[{lIndex}]" );
            }
            // Otherwise, we need to combine the two.
            else
            {
                m_Path.Push( $"{Path}[{lIndex}]" );
            }

            return AutoPop;
        }

        /// <summary>
        /// Pop item from path.
        /// </summary>
        private void Pop()
        {
            // if we have no path, meh...
            if ( m_Path.Count == 0 )
            {
                // Extra pops are logged rather than thrown, so an unbalanced dispose does not
                // abort validation.
                Debug.LogError( "ZenveVio.Validation.Validator: Trying to pop entry from validation object path when no data exists." );
                return;
            }
            
            // Pop from path.
            m_Path.Pop();
        }

        /// <summary>
        /// Convenience property to get a pop disposable from this object.
        /// </summary>
        private PopDisposable AutoPop => new PopDisposable( this );

        /// <summary>
        /// Returned by value; the m_Popped flag lives in each copy, so disposing two copies of the
        /// same value pops twice.
        /// </summary>
        internal struct PopDisposable : IDisposable
        {
            private ValidationResultBuilder m_Results;
            private bool m_Popped;

            internal PopDisposable( ValidationResultBuilder lResult ) 
            {
                m_Results = lResult;
                m_Popped = false;
            }

            public void Dispose()
            {
                // if builder is null, we must have popped something incorrectly.
                if (m_Results == null)
                {
                    // A default-constructed struct has no builder, so disposing it does nothing.
                    return;
                }
                
                // if this pop result thing has already been popped, nut out.
                if (m_Popped)
                {
                    return;
                }

                // Pop object at the result and mark as popped.
                m_Results.Pop();
                // Marked after popping so a second Dispose on the same variable does nothing.
                m_Popped = true;

            }
        }

    }
}
