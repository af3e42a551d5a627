// Stand-in for Poco's JSON Object: a std::map at offset 4 from key strings to value strings, set
// by key and destroyed with the map.
using System.Runtime.InteropServices;

namespace Poco.JSON
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct Object
    {
    }
}

internal partial class Module1
{
    /// <summary>
    /// An empty map: the head node links to itself and carries the sentinel flag at offset 13.
    /// </summary>
    internal static unsafe Poco.JSON.Object* InitJsonObject(Poco.JSON.Object* c)
    {
        std.fv* head = (std.fv*)calloc(1u, 64u);
        *(std.fv**)head = head;
        *(std.fv**)((nint)head + 4) = head;
        *(std.fv**)((nint)head + 8) = head;
        *(sbyte*)((nint)head + 13) = 1;
        *(std.fv**)((nint)c + 4) = head;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Sets the key's value, adding a node in key order where the key is new; the tree is not
    /// rebalanced.
    /// </summary>
    internal static unsafe void SetJsonValue(Poco.JSON.Object* c, std.@string* key, std.@string* value)
    {
        std.dq* values = (std.dq*)((nint)c + 4);
        std.fv* head = *(std.fv**)values;
        std.fv* node = MapFind(values, key);
        if (node == head)
        {
            std.fv* parent = head;
            std.fv** link = (std.fv**)((nint)head + 4);
            while (*(sbyte*)((nint)(*link) + 13) == 0)
            {
                parent = *link;
                link = StringLess(key, (std.@string*)((nint)parent + 16)) ? (std.fv**)parent : (std.fv**)((nint)parent + 8);
            }
            node = (std.fv*)calloc(1u, 64u);
            *(std.fv**)node = head;
            *(std.fv**)((nint)node + 4) = parent;
            *(std.fv**)((nint)node + 8) = head;
            StringInitEmpty((std.@string*)((nint)node + 16));
            StringAssignCopy((std.@string*)((nint)node + 16), key);
            StringInitEmpty((std.@string*)((nint)node + 40));
            *link = node;
            *(int*)((nint)values + 4) += 1;
        }
        StringAssignCopy((std.@string*)((nint)node + 40), value);
    }

    internal static unsafe void Destroy(Poco.JSON.Object* c)
    {
        MapDestroy((std.dq*)((nint)c + 4));
    }
}
