using System.IO;

namespace Telvovio.Support.DocumentEngine
{
    /// <summary>
    /// Identifies a document from its stream and name, returning its id and type through ref
    /// parameters.
    /// </summary>
    public interface IGDocIdentifier
    {
        bool IdentDocument(Stream indocument, string docname, ref string documetId, ref string documetType);
    }
}
