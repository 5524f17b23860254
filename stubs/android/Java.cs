// Stand-in for Mono.Android's Java.Lang and Java.IO: only the members that the app calls.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose()
        {
        }
    }

    public sealed class Runtime : Object
    {
        public static Runtime GetRuntime() => new Runtime();

        public long MaxMemory() => System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
    }
}

namespace Java.IO
{
    public sealed class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}
