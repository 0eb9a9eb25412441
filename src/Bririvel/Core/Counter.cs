/*
 * Wraps a single public mutable integer in a class instance.
 */
namespace Bririvel.Core
{
    class Counter
    {
        public int value;
    }
}
