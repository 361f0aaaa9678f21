/*
 * Gives the direction from one point to another in degrees, counterclockwise from the positive x
 * axis, from 0 up to 360; the arc records use it for start and end angles.
 */
using System;
namespace Obmevel.Utils.WMF
{
	public class Utils
	{
		public static float Angle( float x1, float y1, float x2, float y2 )
		{
			float dx, dy;
			double theta;
			
			dx = x2 - x1;
			dy = y2 - y1;
			// Vertical directions are handled first to avoid dividing by zero, and identical
			// points give 0.
			if( dx == 0.0F && dy > 0.0F ) return 90.0F;
			if( dx == 0.0F && dy < 0.0F ) return 270.0F;
			if( dx == 0.0F ) return 0.0F;
			// Atan of |dy / dx| gives the reference angle and the quadrant adjusts it: for dx -1
			// and dy 1, 45 degrees becomes 135.
			theta = System.Math.Atan( System.Math.Abs( dy / dx ) );
			if( dy >= 0.0F && dx < 0.0F ) theta = System.Math.PI - theta;
			if( dy < 0.0F && dx < 0.0F ) theta = System.Math.PI + theta;
			if( dy < 0.0F && dx > 0.0F ) theta = System.Math.PI * 2.0 - theta;

			return (float)(theta * 180.0 / System.Math.PI);
		}
	}
}
