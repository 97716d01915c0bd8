/*
 * Geometry helpers built on UnityEngine vectors: plane rotation in double or float, the angle at a
 * vertex found from side lengths, segment crossing, a point-in-triangle test from edge cross
 * products, and a 3D cross product. The Vector3 rotation variants call the in-place versions and
 * set z to 0.
 */
using UnityEngine;

public static class Math2D {
	
	/*
	 * Use 'a' in radians
	 */
	public static void rotate(ref double x,ref double y,double a){
		// Counterclockwise rotation: (1,0) rotated by π/2 becomes (0,1). Both results use the old
		// x and y, so the assignments come after both are computed.
		double ox = x*System.Math.Cos(a) - y * System.Math.Sin(a);
		double oy = x*System.Math.Sin(a) + y * System.Math.Cos(a);
		x = ox;
		y = oy;
	}
	/*
	 * Use 'a' in radians
	 */
	public static void rotatef(ref float x,ref float y,float a){
		float ox = x*Mathf.Cos(a) - y * Mathf.Sin(a);
		float oy = x*Mathf.Sin(a) + y * Mathf.Cos(a);
		x = ox;
		y = oy;
	}
	/*
	 * Use 'a' in radians
	 */
	public static Vector3 rotated(double x,double y,double a){
		rotate (ref x, ref y, a);
		return new Vector3 ((float)x,(float)y,0);
	}
	/*
	 * Use 'a' in radians
	 */
	public static Vector3 rotatedf(float x,float y,float a){
		rotatef (ref x, ref y, a);
		return new Vector3 (x, y, 0);
	}
	
	/*
	 * Uses vector2s to find angle in degrees
	 */
	public static float angleBetweenPoints (Vector2 reference, Vector2 p1, Vector2 p2) {
		float p1p2 = Vector2.Distance (reference, p1);
		float p1p3 = Vector2.Distance (reference, p2);
		float p2p3 = Vector2.Distance (p1, p2);
		// Uses the law of cosines for the angle at reference: reference (0,0), p1 (1,0) and p2
		// (0,1) give sides 1, 1 and √2, a cosine of 0, and 90 degrees.
		return Mathf.Acos ((p1p2 * p1p2 + p1p3 * p1p3 - p2p3 * p2p3) / (2 * p1p2 * p1p3)) * Mathf.Rad2Deg;
	}
	public static bool isBetween(float x0,float x,float x1){
		return (x>= x0 && x <=x1);
	}
	/**
	 * Finds intersection between segments
	 * */
	
	public static bool findIntersection_LineSegments (float x0,float y0,float x1,float y1,float a0,float b0,float a1,float b1,ref Vector2 P,float edge)
	{
		float t1 = -1;
		float t2 = -1;
		bool success = false;
		//p = p0 + t*p0p1 = p2 + u*p2p3
		float denominator = (b0 - b1) * (x0 - x1) - (y0 - y1) * (a0 - a1);
		if (denominator == 0) {
			//Lines are parallel
		}else{
			t1 = (a0 * (y1 - b1) + a1 * (b0 - y1) + x1 * (b1 - b0)) / denominator;
			// Both parameters must lie in [edge, 1-edge], so a positive edge rejects hits near the
			// segment ends. For (0,0)-(2,2) against (0,2)-(2,0), the denominator is -8 and t1 = t2
			// = 0.5, giving P = (1,1).
			success = isBetween(0+edge,t1,1-edge);
			if(success){
				t2 = (y1 * (x0 - a1) + b1 * (x1 - x0) + y0 * (a1 - x1)) / denominator;
			}
		}
		
		if (success && isBetween(0+edge,t2,1-edge)) {
			t1 = 1-t1;
			t2 = 1-t2;
			P.x = x0 + (x1 - x0) * t1;
			P.y = b0 + (b1 - b0) * t2;
			
			return true;
		}
		else
			return false;
	}

	public static bool PointInsideTriangle(Vector2 A,Vector2 B,Vector2 C,Vector2 P,float minInside)
	{
		
		// Prepare our barycentric variables
		float[] u = new float[2];
		float[] v = new float[2];
		float[] w = new float[2];
		
		u[0] = C.x - B.x; u[1] = C.y - B.y;
		v[0] = A.x - C.x; v[1] = A.y - C.y;
		w[0] = B.x - A.x; w[1] = B.y - A.y;
		var vp1 = new float[] { P.x - A.x, P.y - A.y };
		var vp2 = new float[] { P.x - B.x, P.y - B.y };
		var vp3 = new float[] { P.x - C.x, P.y - C.y };
		
		float uCP = u[0] * vp2[1] - u[1] * vp2[0];
		float wAP = w[0] * vp1[1] - w[1] * vp1[0];
		float vCP = v[0] * vp3[1] - v[1] * vp3[0];
		// Each value is twice the signed area of one edge with P: A(0,0), B(1,0), C(0,1) and
		// P(0.2,0.2) give 0.6, 0.2 and 0.2. Clockwise vertex order makes the values negative.
		return uCP >= minInside && vCP >= minInside && wAP >= minInside;
	}
}

public static class Math3D{

	public static Vector3 calcNormal(Vector3 U, Vector3 V){
		return new Vector3(U.y*V.z - U.z*V.y,
		                   U.z*V.x - U.x*V.z,
		                   U.x*V.y - U.y*V.x);
	}
}
