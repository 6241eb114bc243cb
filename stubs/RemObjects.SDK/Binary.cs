// Stand-in for RemObjects.SDK.Types.Binary of the RemObjects SDK (not available here):
// the stream type EvnoLia's BinaryUtil serialises into, a plain MemoryStream.
using System.IO;

namespace RemObjects.SDK.Types
{
    public class Binary : MemoryStream
    {
    }
}
