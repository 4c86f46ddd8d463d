using System.IO;
using System.IO.Compression;

namespace Telvovio.Support.DocumentEngine
{
    /// <summary>
    /// File and zip helpers of the readers; a zipped document is a zip whose first entry holds it.
    /// </summary>
    public static class GIoSupport
    {
        public static MemoryStream FileToStream(string sFileName)
        {
            return new MemoryStream(File.ReadAllBytes(sFileName));
        }

        public static void StreamToFile(MemoryStream oStream, string sFileName)
        {
            File.WriteAllBytes(sFileName, oStream.ToArray());
        }

        /// <summary>
        /// True when the stream starts with a zip local header; the stream is put back at its
        /// start, since the readers load from it right after.
        /// </summary>
        public static bool IsStreamZipped(Stream oStream)
        {
            byte[] arHeader = new byte[4];
            oStream.Seek(0, SeekOrigin.Begin);
            int iRead = oStream.Read(arHeader, 0, arHeader.Length);
            oStream.Seek(0, SeekOrigin.Begin);
            return iRead == arHeader.Length && arHeader[0] == 'P' && arHeader[1] == 'K' && arHeader[2] == 3 && arHeader[3] == 4;
        }

        public static MemoryStream UnzipStream(Stream oStream, ref string sEntryName)
        {
            MemoryStream oResult = new MemoryStream();
            using (ZipArchive oArchive = new ZipArchive(oStream, ZipArchiveMode.Read, true))
            {
                ZipArchiveEntry oEntry = oArchive.Entries[0];
                sEntryName = oEntry.FullName;
                using (Stream oEntryStream = oEntry.Open())
                {
                    oEntryStream.CopyTo(oResult);
                }
            }
            oResult.Seek(0, SeekOrigin.Begin);
            return oResult;
        }

        /// <summary>
        /// Reads the whole input from its start before returning, so the caller may dispose it.
        /// </summary>
        public static MemoryStream ZipStream(Stream oStream, string sEntryName)
        {
            MemoryStream oResult = new MemoryStream();
            using (ZipArchive oArchive = new ZipArchive(oResult, ZipArchiveMode.Create, true))
            {
                using (Stream oEntryStream = oArchive.CreateEntry(sEntryName).Open())
                {
                    oStream.Seek(0, SeekOrigin.Begin);
                    oStream.CopyTo(oEntryStream);
                }
            }
            oResult.Seek(0, SeekOrigin.Begin);
            return oResult;
        }
    }
}
