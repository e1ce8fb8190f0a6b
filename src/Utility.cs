/*
 * Stateless helpers shared across the game: angle and vector conversions in the yaw convention
 * above, random points, rounding, time and colour text, and IPv4 formatting.
 */
using UnityEngine;
using System;
using System.Globalization;

// Angles: 0 = +Z, positive = clockwise seen from above (Unity yaw); Vector2 (x, y) is world (x, 0, y).
public static class Utility
{
	public static Vector2 RadianToVector(float Rad)
	{
		return new Vector2(Mathf.Sin(Rad), Mathf.Cos(Rad));
	}

	public static float VectorToRadian(Vector2 V)
	{
		return Mathf.Atan2(V.x, V.y);
	}

	public static Vector3 RadianToVector3(float Rad)
	{
		return new Vector3(Mathf.Sin(Rad), 0, Mathf.Cos(Rad));
	}

	public static float Vector3ToDegree(Vector3 V)
	{
		return Degree180To360(Mathf.Atan2(V.x, V.z) * Mathf.Rad2Deg);
	}

	public static float AngleBetweenVector3(Vector3 From, Vector3 To)
	{
		float Angle = Vector3.Angle(From, To);
		// The sign comes from the cross product's up component: from +Z to +X gives +90, and from
		// +X to +Z gives −90.
		return Vector3.Dot(Vector3.Cross(From, To), Vector3.up) < 0 ? -Angle : Angle;
	}

	public static float VectorAngle(Vector2 From, Vector2 To)
	{
		float Angle = (VectorToRadian(To) - VectorToRadian(From)) * Mathf.Rad2Deg;
		// Wraps the difference into −180 up to below 180. From at 10° and To at 350° give 340,
		// then 520, then 160, then −20.
		return Degree180To360(Angle + 180) - 180;
	}

	public static float Degree180To360(float Angle)
	{
		Angle %= 360;
		// C# % keeps the dividend's sign, so −90 stays −90 and is then shifted to 270.
		return Angle < 0 ? Angle + 360 : Angle;
	}

	public static Vector2 RotateVector(Vector2 V, float Degrees)
	{
		float Rad = Degrees * Mathf.Deg2Rad;
		float Sin = Mathf.Sin(Rad), Cos = Mathf.Cos(Rad);
		// Positive degrees turn clockwise in this convention, so (0, 1) rotated by 90 gives (1,
		// 0).
		return new Vector2(V.x * Cos + V.y * Sin, -V.x * Sin + V.y * Cos);
	}

	public static Vector3 RandomPointInDisk(float MinRadius, float MaxRadius)
	{
		// The radius is drawn uniformly between the bounds, and Y is always 0.
		return RadianToVector3(UnityEngine.Random.Range(0, 2 * Mathf.PI)) * UnityEngine.Random.Range(MinRadius, MaxRadius);
	}

	public static Vector3 RandomPointOnCircle(Vector3 Center, float Radius)
	{
		return Center + RadianToVector3(UnityEngine.Random.Range(0, 2 * Mathf.PI)) * Radius;
	}

	public static Vector3 Vector3Round(Vector3 V, float Step)
	{
		return new Vector3(Mathf.Round(V.x / Step) * Step, Mathf.Round(V.y / Step) * Step, Mathf.Round(V.z / Step) * Step);
	}

	public static int CountsIn(float Step, float Total)
	{
		return Mathf.FloorToInt(Total / Step);
	}

	public static float Round(float Value, int Digits)
	{
		// Halves round away from zero, so 2.5 at zero digits gives 3.
		return (float)Math.Round(Value, Digits, MidpointRounding.AwayFromZero);
	}

	public static float GetOrbitalPeriod(float Radius, float CentralMass)
	{
		// No gravitational constant is applied, so CentralMass must already hold G·M in units
		// matching Radius.
		return 2 * Mathf.PI * Mathf.Sqrt(Mathf.Pow(Radius, 3) / CentralMass);
	}

	public static int GetRandomValueFromArray(int[] Values)
	{
		return Values[UnityEngine.Random.Range(0, Values.Length)];
	}

	public static string IntToTime(int Seconds)
	{
		// 3725 seconds format as 01:02:05, and hours are not wrapped at 24.
		return string.Format("{0:00}:{1:00}:{2:00}", Seconds / 3600, Seconds / 60 % 60, Seconds % 60);
	}

	public static string GetTime()
	{
		return DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture);
	}

	public static string GetDateTime()
	{
		return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	public static string PaintText(string Text, Color color)
	{
		return "<color=#" + ColorToHex(color) + ">" + Text + "</color>";
	}

	public static string ColorToHex(Color color)
	{
		return ChannelToHex(color.r) + ChannelToHex(color.g) + ChannelToHex(color.b);
	}

	static string ChannelToHex(float Channel)
	{
		// Each channel is clamped, then scaled to 0–255, and alpha is left out, so (1, 0.5, 0)
		// gives FF8000.
		return Mathf.RoundToInt(Mathf.Clamp01(Channel) * 255).ToString("X2");
	}

	public static string IPToAddr(uint IP)
	{
		// The most significant byte comes first, so 0x7F000001 gives 127.0.0.1.
		return (IP >> 24) + "." + ((IP >> 16) & 255) + "." + ((IP >> 8) & 255) + "." + (IP & 255);
	}
}
