namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// One display element of a toolkit control, as held by ElementHolder. This program draws no
    /// toolkit controls, so it carries no state.
    /// </summary>
    public class Element
    {
    }
}
