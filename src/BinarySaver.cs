/*
 * Saves one object graph to a file and reads it back with BinaryFormatter. Save and Load each
 * build a fresh formatter whose surrogate selector covers Vector2, Vector3, Vector4, Quaternion
 * and Color, so those values are written as plain numbered floats.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// One object per file, written with BinaryFormatter; Unity's value types go through surrogates.
public static class BinarySaver
{
	public static void Save(object Data, string Path)
	{
		// File.Create replaces any existing file at the path.
		using (FileStream Stream = File.Create(Path))
		{
			Formatter().Serialize(Stream, Data);
		}
	}

	public static object Load(string Path)
	{
		// A missing file gives null instead of an exception.
		if (!File.Exists(Path))
		{
			return null;
		}
		using (FileStream Stream = File.OpenRead(Path))
		{
			return Formatter().Deserialize(Stream);
		}
	}

	static BinaryFormatter Formatter()
	{
		BinaryFormatter bf = new BinaryFormatter();
		bf.SurrogateSelector = GetSurrogateSelector();
		return bf;
	}

	public static SurrogateSelector GetSurrogateSelector()
	{
		SurrogateSelector Selector = new SurrogateSelector();
		// StreamingContextStates.All makes the surrogate apply in every serialization context.
		StreamingContext Context = new StreamingContext(StreamingContextStates.All);
		UnitySurrogate Surrogate = new UnitySurrogate();
		foreach (System.Type T in new System.Type[] { typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color) })
		{
			Selector.AddSurrogate(T, Context, Surrogate);
		}
		return Selector;
	}

	sealed class UnitySurrogate : ISerializationSurrogate
	{
		public void GetObjectData(object Obj, SerializationInfo Info, StreamingContext Context)
		{
			// Components are stored as v0, v1 and so on. Color is the fallback, which holds
			// because only the five registered types reach this surrogate.
			float[] V;
			if (Obj is Vector2 v2) V = new float[] { v2.x, v2.y };
			else if (Obj is Vector3 v3) V = new float[] { v3.x, v3.y, v3.z };
			else if (Obj is Vector4 v4) V = new float[] { v4.x, v4.y, v4.z, v4.w };
			else if (Obj is Quaternion q) V = new float[] { q.x, q.y, q.z, q.w };
			else { Color c = (Color)Obj; V = new float[] { c.r, c.g, c.b, c.a }; }
			for (int i = 0; i < V.Length; i++)
			{
				Info.AddValue("v" + i, V[i]);
			}
		}

		public object SetObjectData(object Obj, SerializationInfo Info, StreamingContext Context, ISurrogateSelector Selector)
		{
			// Obj arrives as an empty boxed value of the target type and only decides which type
			// to rebuild. The returned new value replaces it; a Vector3, for example, reads v0 to
			// v2.
			System.Func<int, float> F = i => Info.GetSingle("v" + i);
			if (Obj is Vector2) return new Vector2(F(0), F(1));
			if (Obj is Vector3) return new Vector3(F(0), F(1), F(2));
			if (Obj is Vector4) return new Vector4(F(0), F(1), F(2), F(3));
			if (Obj is Quaternion) return new Quaternion(F(0), F(1), F(2), F(3));
			return new Color(F(0), F(1), F(2), F(3));
		}
	}
}
