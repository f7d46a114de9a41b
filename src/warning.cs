/*
 * Shows a warning for a straight path through Point1 and Point2. It draws the line renderer
 * between the two points and puts the circle marker where the line through them crosses the screen
 * border on Point1's side. Placement runs one frame after enabling, so both points must be set by
 * then. OnDisable moves both line ends to (50, 0, 0) and stops the coroutine.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class warning : MonoBehaviour
{
	public Transform CircleWarning;
	private float AngleScreen;
	[HideInInspector] public Vector3 Point1, Point2;
	private Vector3 StartLinePoint;
	public LineRenderer _lineWarning;

	private void Start()
	{
	}

	private void OnEnable()
	{
		StartCoroutine(SetWarningPos2());
	}

	/// <summary>
	/// Places the circle along local y at a border distance set by the z angle. Near the sides it
	/// uses ScreenRangeX over the sine, near the top and bottom ScreenRangeY over the cosine, with
	/// signs flipped on the far half.
	/// </summary>
	private IEnumerator SetWarningPos()
	{
		yield return null;

		float currentAngle = transform.eulerAngles.z;

		if (currentAngle > AngleScreen && currentAngle < 180f - AngleScreen)
		{
			CircleWarning.localPosition = new Vector3(0, GeneralData.ScreenRangeX / Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad), 0);
			Debug.Log("part1");
			yield break;
		}
		else if (currentAngle >= 180f - AngleScreen && currentAngle < 180f + AngleScreen)
		{
			CircleWarning.localPosition = new Vector3(0, -GeneralData.ScreenRangeY / Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), 0);
			Debug.Log("part2");
			yield break;
		}
		else if (currentAngle >= 180f + AngleScreen && currentAngle < 360f - AngleScreen)
		{
			CircleWarning.localPosition = new Vector3(0, -GeneralData.ScreenRangeX / Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad), 0);
			yield break;
		}
		else
		{
			CircleWarning.localPosition = new Vector3(0, GeneralData.ScreenRangeY / Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), 0);
			Debug.Log("part4");
		}
		Debug.Log(transform.eulerAngles.z);
	}

	private IEnumerator SetWarningPos2()
	{
		yield return null;
		// p1 and p2 are where the line meets x = -ScreenRangeX and x = +ScreenRangeX. For example,
		// Point1 (0,0), Point2 (1,1) and a range of 5 give p1 (-5,-5) and p2 (5,5).
		Vector2 p1 = new Vector2(-GeneralData.ScreenRangeX, Point1.y - ((Point1.x + GeneralData.ScreenRangeX) * (Point1.y - Point2.y)) / (Point1.x - Point2.x));
		Vector2 p2 = new Vector2(GeneralData.ScreenRangeX, Point1.y - ((Point1.x - GeneralData.ScreenRangeX) * (Point1.y - Point2.y)) / (Point1.x - Point2.x));

		// p3 and p4 are where the same line meets y = +ScreenRangeY and y = -ScreenRangeY.
		Vector2 p3 = new Vector2(Point1.x + ((GeneralData.ScreenRangeY - Point1.y) * (Point2.x - Point1.x)) / (Point2.y - Point1.y), GeneralData.ScreenRangeY);
		Vector2 p4 = new Vector2(Point1.x + ((-GeneralData.ScreenRangeY - Point1.y) * (Point2.x - Point1.x)) / (Point2.y - Point1.y), -GeneralData.ScreenRangeY);

		Vector2 warningPos = Vector2.zero;

		// Only the side crossing nearer Point1 is tried, and it is kept only if it lies within the
		// vertical range.
		if (Mathf.Abs(Point1.x - p1.x) < Mathf.Abs(Point1.x - p2.x))
		{
			if (Mathf.Abs(p1.y) <= GeneralData.ScreenRangeY)
			{
				warningPos = p1;
			}
		}
		else
		{
			if (Mathf.Abs(p2.y) <= GeneralData.ScreenRangeY)
			{
				warningPos = p2;
			}

		}

		// Checked after the sides; a valid top or bottom crossing replaces a side crossing only when
		// it is nearer to Point1. If neither is valid, the circle stays at the origin.
		if (Mathf.Abs(Point1.y - p3.y) < Mathf.Abs(Point1.y - p4.y))
		{
			if (Mathf.Abs(p3.x) <= GeneralData.ScreenRangeX && (warningPos == Vector2.zero || Vector2.Distance(Point1, p3) < Vector2.Distance(Point1, warningPos)))
			{
				warningPos = p3;
			}
		}
		else
		{
			if (Mathf.Abs(p4.x) <= GeneralData.ScreenRangeX && (warningPos == Vector2.zero || Vector2.Distance(Point1, p4) < Vector2.Distance(Point1, warningPos)))
			{
				warningPos = p4;
			}
		}

		// warningPos is a Vector2, so the circle is placed at z = 0.
		CircleWarning.transform.position = warningPos;

		_lineWarning.SetPosition(0, Point1);
		_lineWarning.SetPosition(1, Point2);
	}

	private void OnDisable()
	{
		// Both ends are moved to the same point, so the line has zero length until the next
		// placement.
		_lineWarning.SetPosition(0, new Vector3(50, 0, 0));
		_lineWarning.SetPosition(1, new Vector3(50, 0, 0));
		StopAllCoroutines();
	}
}
