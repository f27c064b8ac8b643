namespace RefitInternalGenerated
{
    /// <summary>
    /// Marks the generated Refit clients to be kept by the linker; Refit's own copy of this
    /// attribute is internal to each assembly under another namespace.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All)]
    sealed class PreserveAttribute : System.Attribute
    {
    }
}
