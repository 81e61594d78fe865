// Stand-in for the content readers and writers of XNA Game Studio 3.1: not the real library,
// only the members that this project calls. An object other than a float, string or Color goes
// through the [ContentTypeWriter] of its type, behind the runtime reader's name.
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace Microsoft.Xna.Framework.Content
{
    public abstract class ContentTypeReader
    {
        internal abstract object ReadValue(ContentReader input);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        internal override object ReadValue(ContentReader input) { return Read(input, default(T)); }

        protected internal abstract T Read(ContentReader input, T existingInstance);
    }

    public class ContentReader : BinaryReader
    {
        public ContentReader(Stream input) : base(input) { }

        public T ReadObject<T>()
        {
            // Floats and Colors are read raw with no type marker, unlike XNA, whose ReadObject
            // reads a type-reader index before every object, value types included.
            if(typeof(T) == typeof(float))
                return (T)(object)ReadSingle();
            if(typeof(T) == typeof(Color))
                return (T)(object)new Color { R = ReadByte(), G = ReadByte(), B = ReadByte(), A = ReadByte() };
            if(!ReadBoolean())
                return default(T);
            if(typeof(T) == typeof(string))
                return (T)(object)ReadString();
            // The reader is named by its type name in the stream and made anew each time, unlike
            // XNA, which reads an index into the file's table of type readers.
            var reader = (ContentTypeReader)Activator.CreateInstance(Type.GetType(ReadString(), true));
            return (T)reader.ReadValue(this);
        }
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler
{
    public class ContentTypeWriterAttribute : Attribute { }

    public abstract class ContentTypeWriter
    {
        internal abstract void WriteValue(ContentWriter output, object value);

        public abstract string GetRuntimeReader(TargetPlatform targetPlatform);
    }

    public abstract class ContentTypeWriter<T> : ContentTypeWriter
    {
        internal override void WriteValue(ContentWriter output, object value) { Write(output, (T)value); }

        protected internal abstract void Write(ContentWriter output, T value);
    }

    public class ContentWriter : BinaryWriter
    {
        public ContentWriter(Stream output) : base(output) { }

        public void WriteObject<T>(T value)
        {
            object item = value;
            if(item is float number)
                Write(number);
            else if(item is Color color)
                Write(new[] { color.R, color.G, color.B, color.A });
            else
            {
                Write(item != null);
                if(item is string text)
                    Write(text);
                else if(item != null)
                {
                    var writer = (ContentTypeWriter)Activator.CreateInstance(FindWriter(item.GetType()));
                    Write(writer.GetRuntimeReader(TargetPlatform.Windows));
                    writer.WriteValue(this, item);
                }
            }
        }

        private static Type FindWriter(Type type)
        {
            string host = typeof(ContentWriter).Assembly.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == host))
                .SelectMany(a => a.GetTypes())
                .First(t => t.IsDefined(typeof(ContentTypeWriterAttribute), false) && t.BaseType == typeof(ContentTypeWriter<>).MakeGenericType(type));
        }
    }
}
