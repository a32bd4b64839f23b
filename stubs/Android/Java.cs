// Stands in for the Java bindings that src/ names: Java.Lang, Java.IO, Java.Interop, and the
// namespaces it only imports (Java.Net, Java.Text, Java.Util, Org.Json), one small type each.
using System;

namespace Java.Lang
{
    public class Object
    {
        /// <summary>A .NET array handed to Java as one object, as the binding marshals it.</summary>
        internal System.Array Array;
        public static implicit operator Object(System.Array value) => value == null ? null : new Object { Array = value };
    }

    public interface ICharSequence { }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) { AbsolutePath = pathname; }
        public string AbsolutePath { get; }
        public override string ToString() => AbsolutePath;
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object { }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object { }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object { }
}

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object { }
}
