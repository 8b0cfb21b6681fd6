// Stand-in for the Unity engine's networking (UnityEngine.Networking). The game runs as a host that
// is server and client at once, so commands and client calls run in place. Not Unity itself.
using System;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>Set by the host on the local player's object.</summary>
        public bool isLocalPlayer;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class Command : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpc : Attribute { }
}
