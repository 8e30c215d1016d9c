// Stand-in for the spline asset's Spline: the path is the straight polyline through the world positions of
// its SplineNode children, in child order; t from 0 to 1 goes along it by length. Everything is read from
// the children when asked, so it is right before any Awake.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
	public List<SplineNode> splineNodesArray
	{
		get
		{
			List<SplineNode> nodes = new List<SplineNode>();
			for (int i = 0; i < transform.childCount; i++)
			{
				SplineNode node = transform.GetChild(i).GetComponent<SplineNode>();
				if (node != null) nodes.Add(node);
			}
			return nodes;
		}
	}

	// Sum of the node-to-node distances.
	public float Length
	{
		get
		{
			List<SplineNode> nodes = splineNodesArray;
			float length = 0;
			for (int i = 1; i < nodes.Count; i++)
				length += (nodes[i].transform.position - nodes[i - 1].transform.position).magnitude;
			return length;
		}
	}

	public Vector3 GetPositionOnSpline(float t)
	{
		Vector3 a, b;
		float f = Locate(t, out a, out b);
		return a + (b - a) * f;
	}

	// Faces along the segment at t.
	public Quaternion GetOrientationOnSpline(float t)
	{
		Vector3 a, b;
		Locate(t, out a, out b);
		return Quaternion.LookRotation(b - a);
	}

	// The segment a-b that t falls on, and how far along it (0 to 1).
	float Locate(float t, out Vector3 a, out Vector3 b)
	{
		List<SplineNode> nodes = splineNodesArray;
		float left = Mathf.Clamp01(t) * Length;
		a = b = nodes[0].transform.position;
		for (int i = 1; i < nodes.Count; i++)
		{
			a = nodes[i - 1].transform.position;
			b = nodes[i].transform.position;
			float d = (b - a).magnitude;
			if ((left <= d && d > 0) || i == nodes.Count - 1)
				return d > 0 ? Mathf.Clamp01(left / d) : 0;
			left -= d;
		}
		return 0;
	}
}
