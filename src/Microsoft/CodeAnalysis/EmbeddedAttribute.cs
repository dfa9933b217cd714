namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that type should be re-localized into consuming assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    { }
}
