namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One byte per type position in declaration order; the compiler writes these and reads
        /// them back when the assembly is consumed.
        /// </summary>
        public readonly byte[] NullableFlags;

        /// <summary>
        /// Initializes a new instance of <see cref="NullableAttribute"/> with a single byte.
        /// Useful for reference types or structs with a single nullable field.
        /// </summary>
        public NullableAttribute(byte b)
        {
            this.NullableFlags = new byte[1] { b };
        }
        /// <summary>
        /// The array is stored as passed, not copied.
        /// </summary>
        public NullableAttribute(byte[] b)
        {
            this.NullableFlags = b;
        }
    }
}
