// Stand-in for Mono.Android's Java.Lang and Java.IO: only the members that the app calls.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose()
        {
        }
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
