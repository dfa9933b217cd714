// Stand-in of the phone: the Java.* members that the app calls, handed on to System.IO.
using System.IO;
using System.IO.Compression;

namespace Java.Lang
{
    /// <summary>Base of the wrapped Java objects; Dispose releases nothing here.</summary>
    public class Object : System.IDisposable
    {
        public void Dispose() { }
    }
}
namespace Java.Lang.Reflect { }
namespace Java.Security { }
namespace Javax.Xml.Transform { }

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private readonly string caminho;
        public File(string caminho) { this.caminho = System.IO.Path.GetFullPath(caminho); }
        public string AbsolutePath => caminho;
        public File AbsoluteFile => this;
        public bool Exists() => System.IO.File.Exists(caminho) || Directory.Exists(caminho);
        /// <summary>
        /// Only a file is deleted; for a folder this returns false and leaves it, while Java's
        /// File.delete also removes an empty folder.
        /// </summary>
        public bool Delete() { if (!System.IO.File.Exists(caminho)) return false; System.IO.File.Delete(caminho); return true; }
        public override string ToString() => caminho;
    }

    public class FileOutputStream : Java.Lang.Object
    {
        private readonly FileStream fluxo;
        public FileOutputStream(string caminho, bool acrescentar) { fluxo = new FileStream(caminho, acrescentar ? FileMode.Append : FileMode.Create); }
        public void Write(byte[] dados, int inicio, int tamanho) => fluxo.Write(dados, inicio, tamanho);
        public void Close() => fluxo.Close();
    }
}

namespace Java.Util.Zip
{
    public class ZipEntry : Java.Lang.Object
    {
        public ZipEntry(string nome) { Name = nome; }
        public string Name { get; }
    }

    public class ZipOutputStream : Java.Lang.Object
    {
        private readonly ZipArchive arquivo;
        private Stream entrada;
        public ZipOutputStream(Stream destino) { arquivo = new ZipArchive(destino, ZipArchiveMode.Create, true); }
        public void PutNextEntry(ZipEntry entry) { CloseEntry(); entrada = arquivo.CreateEntry(entry.Name).Open(); }
        public void Write(byte[] dados) => entrada.Write(dados, 0, dados.Length);
        public void CloseEntry() { entrada?.Dispose(); entrada = null; }
        public void Close() { CloseEntry(); arquivo.Dispose(); }
    }
}
