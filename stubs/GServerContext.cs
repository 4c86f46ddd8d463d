// Stand-in for the application server's context (Telvovio.General.ApplicationServer), the host
// program that hands received documents to IGDocProcessor implementations. The server is not
// rebuilt: this empty class only lets IGDocProcessor compile.
namespace Telvovio.General.ApplicationServer
{
    public class GServerContext
    {
    }
}
