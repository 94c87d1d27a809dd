// Stand-in for Oracle OCCI: the environment and connection types and the failover enums
// that the program's failover callback receives.
namespace oracle.occi
{
    internal struct Environment { }

    internal struct Connection
    {
        internal enum FailOverType { }

        internal enum FailOverEventType
        {
            FO_REAUTH = 4,
            FO_ERROR = 16
        }
    }
}
