/*
 * Converts int arrays and arbitrary objects to and from byte arrays with BinaryFormatter over an
 * in-memory stream. The int-array pair is symmetric: IntArrayToBytes writes, and BytesToIntArray
 * reads back with a binder that accepts only int[]. Both object methods take their surrogate
 * selector from BinarySaver.GetSurrogateSelector, and the reader also accepts a binder from the
 * caller.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class ByteConvertor : MonoBehaviour
{
    /// <summary>
    /// Limits deserialization to int[]: any other type name in the stream throws
    /// SerializationException before an object of that type is built.
    /// </summary>
    private sealed class IntArrayBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(int[]).FullName)
            {
                return typeof(int[]);
            }
            throw new SerializationException("Unexpected type in int array data: " + typeName);
        }
    }

    public static byte[] IntArrayToBytes(int[] IntArray)
    {
    
        BinaryFormatter bf = new BinaryFormatter();

        MemoryStream ms = new MemoryStream();

        bf.Serialize(ms, IntArray);


        return ms.ToArray();
    }
    public static int[] BytesToIntArray(byte[] Bytes)
    {
        
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new IntArrayBinder();
        MemoryStream ms = new MemoryStream(Bytes);

        
        return (int[])bf.Deserialize(ms);
    }

    public static byte[] ObjectToBytes(object objectData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.SurrogateSelector=BinarySaver.GetSurrogateSelector();

        bf.Serialize(ms, objectData);
        
		return ms.ToArray();

    }
    public static object BytesToObject(byte[] Bytes, SerializationBinder Binder = null)
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms=new MemoryStream(Bytes);
        bf.SurrogateSelector=BinarySaver.GetSurrogateSelector();
        // A null Binder leaves the formatter's default type resolution in place.
        bf.Binder = Binder;
        return bf.Deserialize(ms);

    }
}
