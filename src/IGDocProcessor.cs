/*
 * Processes a DataSet for a named file within a server context, returning an object.
 */
using System.Data;
using Telvovio.General.ApplicationServer;

namespace Telvovio.Support.DocumentEngine
{
    public interface IGDocProcessor
    {
        object DoProcess(GServerContext context, DataSet dataset, string filename, string GinisID);
    }
}
