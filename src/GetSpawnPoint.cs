using UnityEngine;

public class GetSpawnPoint
{
	/// <summary>
	/// Holds one spawn position, and rotations holds one matching zero rotation.
	/// </summary>
	static Vector3[] points = new Vector3[]
	{
new Vector3(21.8f, -17.26f, 318.75f)
	};

	static Vector3[] rotations = new Vector3[]
	{Vector3.zero };

	/// <summary>
	/// Always returns the first entry; the arrays hold one entry each.
	/// </summary>
	public static Vector3 GetPoint()
	{
		return points [0];
	}

	public static Vector3 GetRotation()
	{
		return rotations [0];
	}
}
