using System;
using System.IO;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Database.Helpers
{
    /// <summary>
    /// Both the type check and the copy happen at run time, so any object in the graph that cannot
    /// be serialized makes Serialize throw.
    /// </summary>
    public static class DeepCloneOfObjectHelper
    {
        // Uses data contract serialization to return a deep copy of the source object,
        // which has no dependencies on the original object.

        public static T Clone<T>(T source)
        {
            // The check looks at the declared type T, not at the runtime type of source, so a
            // serializable T that holds a non-serializable subclass passes this check and then
            // fails during serialization.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", nameof(source));
            }

            // Don't serialize a null object, simply return the default for that object
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            // For a [Serializable] type the serializer writes private fields too, so the copy keeps
            // the full internal state of every object reachable from source.
            var formatter = new DataContractSerializer(source.GetType());

            using (Stream stream = new MemoryStream())
            {
                formatter.WriteObject(stream, source);
                
                // Set the position to the beginning of the stream.
                stream.Seek(0, SeekOrigin.Begin);
                // deserialize the stream (which is the object we created) and return it as a copy/clone of the original item. 

                return (T)formatter.ReadObject(stream);
            }
        }
    }
}
