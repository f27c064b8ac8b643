/// <summary>
/// This file was created automatically by Fody during compilation
/// </summary>
internal class ProcessedByFody
{
    /// <summary>
    /// The version of Fody that perform the compilation
    /// </summary>
    internal const string FodyVersion = "2.2.1.0";

    /// <summary>
    /// The version of the assembly MethodTimer that was processed
    /// </summary>
    internal const string MethodTimer = "2.0.1.0";
}
