/*
 * Declares an attribute for properties, fields and parameters that stores one name given at
 * construction and exposes it read-only.
 */
using System.Collections.Generic;
using System.Linq;
using SharpFont;
using SharpFont.TrueType;

    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Parameter)]
    public sealed class LabelAttribute2 : System.Attribute
    {
        private readonly string name;

        public LabelAttribute2([NotNull] string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Returns exactly the string passed to the constructor, which does no check, so a null
        /// passed in comes back.
        /// </summary>
        [CanBeNullAttribute]
        public string Name
        {
            get
            {
                return name;
            }
        }
    }

