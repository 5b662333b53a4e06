// Stand-in for the Unity engine's transforms and math (namespace UnityEngine): Transform, Vector3,
// Quaternion, Mathf and Random, in Unity's conventions (left-handed, y up, z forward, degrees). Not Unity's code.
using System;
using System.Collections;
using System.Linq;
using Num = System.Numerics;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly System.Collections.Generic.List<Transform> children = new System.Collections.Generic.List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world position and rotation, as in Unity.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				var p = position;
				var r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			// This Transform has no scale, so a parent's position and rotation are applied without
			// scaling. Unity also scales the world position by the parents' localScale.
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position = position + (relativeTo == Space.World ? translation : rotation * translation);

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public void RotateAroundLocal(Vector3 axis, float angle) => localRotation = localRotation * new Quaternion(Num.Quaternion.CreateFromAxisAngle(axis.N, angle));

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => N.Length();
		internal Num.Vector3 N => new Num.Vector3(x, y, z);
		internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.N + b.N);
		public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.N - b.N);
		public static Vector3 operator *(Vector3 a, float d) => From(a.N * d);
		public static Vector3 operator *(float d, Vector3 a) => From(a.N * d);
	}

	public struct Quaternion
	{
		readonly Num.Quaternion q;
		internal Quaternion(Num.Quaternion q) { this.q = q; }

		public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
		public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(Num.Vector3.Transform(point.N, rotation.q));
		public static Quaternion Inverse(Quaternion rotation) => new Quaternion(Num.Quaternion.Inverse(rotation.q));

		// Unity turns around z, then x, then y.
		public static Quaternion Euler(Vector3 euler) => new Quaternion(Num.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad));

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(Num.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));

		// The rotation whose forward is the given direction and whose up leans to the world's up; a zero
		// direction gives the identity.
		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward.magnitude < 1e-5f) return identity;
			var f = Num.Vector3.Normalize(forward.N);
			var right = Num.Vector3.Normalize(Num.Vector3.Cross(Num.Vector3.UnitY, f));
			var up = Num.Vector3.Cross(f, right);
			return new Quaternion(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);

		// Unity's order: min is tested first, so a max below min still returns min for a smaller value.
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>
		/// Max never comes back in this stub, because NextDouble stays below 1. Unity's float Range
		/// can return max, since its range is inclusive.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}
}
