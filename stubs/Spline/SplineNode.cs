// Stand-in for the spline asset's SplineNode: marks a child of a Spline as a point of its path.
using UnityEngine;

public class SplineNode : MonoBehaviour
{
}
