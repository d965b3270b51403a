// Stand-in for the UnityScript runtime (Boo.Lang), which no registry serves: only what checkpoints.cs calls.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string left, object right) => left + right;
    }
}

namespace UnityScript.Lang { }
