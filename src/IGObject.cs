namespace Telvovio.General
{
    /// <summary>
    /// Marker interface of the general library's objects; it declares no members.
    /// </summary>
    public interface IGObject
    {
    }
}
