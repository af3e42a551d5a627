// Stand-in for the Branch SDK's JSONObject, a Poco JSON Object underneath.
using System.Runtime.InteropServices;

namespace BranchIO
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct JSONObject
    {
    }
}
