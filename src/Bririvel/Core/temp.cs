namespace Bririvel.Core
{
    /// <summary>
    /// Holds a single integer in a public field.
    /// </summary>
    class temp
    {
        public int value;
    }
}
