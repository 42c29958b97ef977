/*
 * Extension methods on Vector2Int that return lists of integer grid points for a square,
 * rectangle, thick line or disc; nothing is drawn here. makeLine picks a dominant axis and
 * delegates to one of two stepping routines, and makeCircle filters the points of makeSquare.
 */
using System.Linq;
using System.Collections.Generic;
using GaldeRex.Maybe;
using UnityEngine;
using UnityEngine.UI;
namespace Visual.Drawing{
public static class RTDrawingHelper{
	/// <summary>
	/// Half-open range: x and y run from center-r to center+r-1. For example, radius 2 at (0,0)
	/// gives -2..1 on each axis, 16 points, while radius 0 gives none.
	/// </summary>
	public static List<Vector2Int> makeSquare(this Vector2Int _center,int _radius){
		List<Vector2Int> ret = new List<Vector2Int>();
		for(int x = _center.x - Mathf.FloorToInt(_radius); x < _center.x + Mathf.FloorToInt(_radius); x++){
			for(int y = _center.y - Mathf.FloorToInt(_radius); y < _center.y + Mathf.FloorToInt(_radius); y++){
				ret.Add(new Vector2Int(x,y));
			}
		}
		return ret;
	}
	/// <summary>
	/// Both corners are inclusive, so (0,0) to (1,2) gives 6 points; if a bottom-left coordinate
	/// exceeds the top-right one on either axis, the list is empty.
	/// </summary>
	public static List<Vector2Int> makeRectangle(this Vector2Int _bottom_left,Vector2Int _top_right){
		List<Vector2Int> ret = new List<Vector2Int>();
		for(int x = _bottom_left.x; x <= _top_right.x; x++){
			for(int y = _bottom_left.y; y <= _top_right.y; y++){
				ret.Add(new Vector2Int(x,y));
			}
		}
		return ret;
	}

	public static List<Vector2Int> makeLine(this Vector2Int _pos_1,Vector2Int _pos_2,int _radius){
		Vector2Int vector = _pos_2-_pos_1;
		// Steps along the axis with the larger extent, and ties go horizontal; the endpoints are
		// swapped so that the step count is positive.
		if(Mathf.Abs(vector.x) >= Mathf.Abs(vector.y)){
			return makeLineHorizontal(vector.x > 0 ? _pos_1 : _pos_2,vector.x > 0 ? _pos_2 : _pos_1,_radius);
		}
		else{
			return makeLineVertical(vector.y > 0 ? _pos_1 : _pos_2,vector.y > 0 ? _pos_2 : _pos_1,_radius);
		}
	}

	static List<Vector2Int> makeLineVertical(this Vector2Int _bot_center,Vector2Int _top_center,int _radius){
		List<Vector2Int> ret = new List<Vector2Int>();
		// points are already ordered
		Vector2Int vector = _top_center-_bot_center;
		// The y extent is positive here because this path is taken only when |y| > |x|, which
		// keeps grad within [-1, 1].
		float grad = (float)vector.x / (float)vector.y;
		for(int y=0; y <= vector.y; y++){
			int x = Mathf.RoundToInt(grad * y);
			// Thickness is 2*radius points across the line, at offsets -radius to radius-1.
			for(int r = -_radius; r < _radius;r++){ //makes it thicker
				int rx = x + r;
				ret.Add(_bot_center + new Vector2Int(rx,y));
			}
		}
		return ret;
	}
	
	static List<Vector2Int> makeLineHorizontal(this Vector2Int _left_center,Vector2Int _right_center,int _radius){
		List<Vector2Int> ret = new List<Vector2Int>();
		// points are already ordered
		Vector2Int vector = _right_center-_left_center;
		float grad = (float)vector.y / (float)vector.x;
		// Example: (0,0) to (3,1) gives grad 1/3 and y = 0, 0, 1, 1 for x = 0..3; with radius 1,
		// each column adds rows y-1 and y, making 8 points.
		for(int x=0; x <= vector.x; x++){
			int y = Mathf.RoundToInt(grad * x);
			for(int r = -_radius; r < _radius;r++){ //makes it thicker
				int ry = y + r;
				ret.Add(_left_center + new Vector2Int(x,ry));
			}
		}
		return ret;
	}

	public static List<Vector2Int> makeCircle(this Vector2Int _center,int _radius){
		// Keeps the points of makeSquare's block whose Euclidean distance from the center is
		// strictly less than the radius.
		return _center.makeSquare(_radius).Where(_p => Mathf.Sqrt((_p.x - _center.x) * (_p.x - _center.x) + (_p.y - _center.y) * (_p.y - _center.y)) < _radius).ToList();
	}
}
}
