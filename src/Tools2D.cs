/*
 * Static 2D geometry helpers with no shared state, so each method can be called on its own.
 * Segment intersection comes in four forms: float vectors or int coordinates, each returning
 * either a yes/no or the hit point. The rest covers quadratic roots, which side of a line a point
 * is on, projection onto a line, the angle between vectors, whether a point lies on a segment, and
 * point-to-line distance.
 */
using UnityEngine;

public class Tools2D {

	public static Vector2? lineSegmentsIntersectPos(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		float s1_x = p1.x - p0.x;
		float s1_y = p1.y - p0.y;
		float s2_x = p3.x - p2.x;
		float s2_y = p3.y - p2.y;
		
		// s and t are the positions along the second and first segment, and the denominator is the
		// cross product of their directions. For parallel or collinear segments it is zero, so s
		// and t become infinity or NaN, both fail the range test, and no hit is reported.
		float s = (-s1_y * (p0.x - p2.x) + s1_x * (p0.y - p2.y)) / (-s2_x * s1_y + s1_x * s2_y);
		float t = ( s2_x * (p0.y - p2.y) - s2_y * (p0.x - p2.x)) / (-s2_x * s1_y + s1_x * s2_y);
		
		if (s >= 0 && s <= 1 && t >= 0 && t <= 1) // Collision detected
		{
			// Example: (0,0)-(2,2) against (0,2)-(2,0) gives denominator -8 and s = t = 0.5, so
			// the hit is (1,1).
			return new Vector2(p0.x + (t * s1_x), p0.y + (t * s1_y));
		}
		
		return null; // No collision
	}
	
	public static float[] quadratic(float a, float b, float c)
	{
		// A negative discriminant makes both roots NaN, and a = 0 divides by zero.
		float root_part = Mathf.Sqrt(b * b - 4 * (a * c));
		float a1 = -b - root_part, a2 = -b + root_part;
		float doubleA = 2 * a;
		return new float[]{a1 / doubleA, a2 / doubleA};
	}

	public static bool lineSegmentsIntersect(Vector2 p0,  Vector2 p1, 
	                                  Vector2 p2,  Vector2 p3)
	{
		
		float s1_x, s1_y, s2_x, s2_y;
		s1_x = p1.x - p0.x;     s1_y = p1.y - p0.y;
		s2_x = p3.x - p2.x;     s2_y = p3.y - p2.y;
		
		float s, t;
		s = (-s1_y * (p0.x - p2.x) + s1_x * (p0.y - p2.y)) / (-s2_x * s1_y + s1_x * s2_y);
		t = ( s2_x * (p0.y - p2.y) - s2_y * (p0.x - p2.x)) / (-s2_x * s1_y + s1_x * s2_y);
		
		if (s >= 0 && s <= 1 && t >= 0 && t <= 1) // Collision detected
		{
			return true;
		}
		

		
		return false; // No collision
	}


	public static Vector2? lineSegmentsIntersectPos(int x0, int y0,int x1, int y1,int x2, int y2,int  x3, int y3)
	{
		float s1_x = x1 - x0;
		float s1_y = y1 - y0;
		float s2_x = x3 - x2;
		float s2_y = y3 - y2;
		
		// The int differences mix with float values here, so no integer division happens.
		float s = (-s1_y * (x0 - x2) + s1_x * (y0 - y2)) / (-s2_x * s1_y + s1_x * s2_y);
		float t = ( s2_x * (y0 - y2) - s2_y * (x0 - x2)) / (-s2_x * s1_y + s1_x * s2_y);
		
		if (s >= 0 && s <= 1 && t >= 0 && t <= 1) // Collision detected
		{
			return new Vector2(x0 + (t * s1_x), y0 + (t * s1_y));
		}
		
		return null; // No collision
	}
	
	public static bool lineSegmentsIntersect(int x0, int y0,int x1, int y1,int x2, int y2,int  x3, int y3)
	{
		
		float s1_x, s1_y, s2_x, s2_y;
		s1_x = x1 - x0; s1_y = y1 - y0;
		s2_x = x3 - x2; s2_y = y3 - y2;
		
		float s, t;
		s = (-s1_y * (x0 - x2) + s1_x * (y0 - y2)) / (-s2_x * s1_y + s1_x * s2_y);
		t = ( s2_x * (y0 - y2) - s2_y * (x0 - x2)) / (-s2_x * s1_y + s1_x * s2_y);
		
		if (s >= 0 && s <= 1 && t >= 0 && t <= 1) // Collision detected
		{
			return true;
		}
		
		return false; // No collision
	}
	
	static public bool isLeft( Vector2 start, Vector2 end, Vector2 point)
	{
		// The cross product is positive only when the point is counter-clockwise of start→end;
		// points on the line give false.
		return ((end.x - start.x)*(point.y - start.y) - (end.y - start.y)*(point.x - start.x)) > 0;
	}

	static public Vector2 project2(Vector2 A, Vector2 B, Vector2 Vb)
	{
		Vector2 normalizedlVector = Vb.normalized;
		
		// A zero Vb normalizes to zero, so B is returned.
		return B + Vector2.Dot(A - B, normalizedlVector) * normalizedlVector;
	}

	static public Vector2 project1(Vector2 line1, Vector2 line2, Vector2 toProject)
	{
		// A vertical line, with equal x values, makes the slope divide by zero.
		float m = (line2.y - line1.y) / (line2.x - line1.x);
		float b = line1.y - (m * line1.x);
		
		float x = (m * toProject.y + toProject.x - m*b)/( (m * m) + 1);
		float y = (m * m * toProject.y + m * toProject.x + b)/( (m * m) + 1);
		return new Vector2(x,y);
	}
	
	
	static public float cosBetweenVectors(Vector2 first, Vector2 second)
	{
		Vector2 firstNormalized 	= first.sqrMagnitude == 1f 	? first : first.normalized;
		Vector2 secondNormalized 	= second.sqrMagnitude == 1f 	? second : second.normalized;
		
		return Vector2.Dot(firstNormalized, secondNormalized);
	}
	
	static public float radiansBetweenVectors(Vector2 first, Vector2 second)
	{
		return Mathf.Acos(cosBetweenVectors(first, second));
	}
	
	// Colinearity test:
	static public bool parallelToLineSeg(Vector2 point,Vector2 start, Vector2 end)
	{
		Vector2 vect1 = point - start;
		Vector2 vect2 = end - start;
		Vector2 vect3 = point - end;
		
		float cp1_2 = Vector2.Dot(vect3, vect1);
		float cp2_2 = vect2.x * vect1.y - vect2.y * vect1.x;
		
		// A dot product of at most zero means the point lies between start and end, and a
		// near-zero cross product means it is on the line, so this is true only for points on the
		// segment.
		if(cp1_2<=0 && Mathf.Approximately(cp2_2, 0f))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	static public double distanceFromPointToLine(Vector2 point, Vector2 l1, Vector2 l2)
	{

		// The absolute cross product is divided by the length of l1→l2, so equal l1 and l2 divide
		// by zero.
		return  Mathf.Abs((l2.x-l1.x)*(l1.y-point.y) - (l1.x-point.x)*(l2.y-l1.y)) / Mathf.Sqrt(Mathf.Pow(l2.x-l1.x,2f) + Mathf.Pow(l2.y-l1.y,2f));
	}
	
	
	
}
