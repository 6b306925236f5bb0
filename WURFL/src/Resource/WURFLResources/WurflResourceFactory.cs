/*
 * Turns a path into a resource, checking first that the file exists. Each GetStream call opens a
 * new stream chosen by the file extension, compared case-insensitively. For a zip, the first entry
 * is copied fully into memory, so the archive can be closed before the stream is returned. A .gz
 * is decompressed as it is read, and anything else is opened as plain text.
 */
using System.IO;
using System.IO.Compression;

namespace WURFL.Resource.WURFLResources
{
    internal class WurflResourceFactory
    {
        internal IWurflResource Create(string path)
        {
            if (!File.Exists(path))
            {
                // Existence is checked only here; a file removed later fails in GetStream instead.
                throw new FileNotFoundException(string.Format("The device data file [{0}] does not exist.", path), path);
            }
            return new FileResource(path);
        }

        /// <summary>
        /// A file on disk: a .zip holding one XML file, a .gz, or plain XML.
        /// </summary>
        private class FileResource : IWurflResource
        {
            private readonly string _path;

            internal FileResource(string path)
            {
                _path = path;
            }

            public Stream GetStream()
            {
                var extension = Path.GetExtension(_path).ToLowerInvariant();
                if (extension == ".zip")
                {
                    using (var archive = ZipFile.OpenRead(_path))
                    using (var entry = archive.Entries[0].Open())
                    {
                        var copy = new MemoryStream();
                        entry.CopyTo(copy);
                        // Rewinds after the copy, so the reader starts at the first byte rather
                        // than the end.
                        copy.Position = 0;
                        return copy;
                    }
                }
                if (extension == ".gz")
                {
                    return new GZipStream(File.OpenRead(_path), CompressionMode.Decompress);
                }
                return File.OpenRead(_path);
            }
        }
    }
}
