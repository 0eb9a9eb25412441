// Stands in for the SingleInstancing library's ISingleInstanceEnforcer: the object (in Bririvel a
// Form) of the first instance that is told about messages sent by later instances.

namespace SingleInstancing
{
    public interface ISingleInstanceEnforcer
    {
        // Called on a background thread; the implementer marshals to its own UI thread.
        void OnMessageReceived(MessageEventArgs e);
    }
}
