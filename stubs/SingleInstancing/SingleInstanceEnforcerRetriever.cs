// Stands in for the SingleInstancing library's SingleInstanceEnforcerRetriever delegate: creates
// the first instance's enforcer.

namespace SingleInstancing
{
    public delegate ISingleInstanceEnforcer SingleInstanceEnforcerRetriever();
}
