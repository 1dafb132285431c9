/*
 * Static helpers for flat quads: one scales a point's position between the corner coordinates to
 * get its UV, and the other rotates a point about a pivot within the XY plane, keeping z
 * unchanged.
 */
using UnityEngine;

public class MeshUtil{
	//计算某个节点的UV
	//参数:节点数组，UV数组和目标节点
	public static Vector2 GetUVOfAVertex(Vector3[] vertices,Vector2[] uv,Vector3 targetVertex){
		return new Vector2(uv[0].x+(uv[2].x-uv[1].x)*(targetVertex.x/(vertices[2].x-vertices[1].x)),
		                   uv[0].y+(uv[1].y-uv[0].y)*(targetVertex.y/(vertices[1].y -vertices[0].y)));
	}

	//计算某个节点在围绕某个轴旋转后的位置
	//计算方式为: 2D向量旋转公式，因为是关于X轴和Y轴平面进行旋转，不包含Z轴
	//参数:节点，轴和旋转角度
	public static Vector3 RotateAroundIn2D(Vector3 point, Vector3 pivot, float angle) {
		point.x -= pivot.x;
		point.y -= pivot.y;
		angle = angle*Mathf.Deg2Rad;
		// The old x is saved because point.x is overwritten before the y formula needs it.
		float x = point.x;
		point.x = x * Mathf.Cos(angle) - point.y * Mathf.Sin(angle) + pivot.x;
		point.y = x * Mathf.Sin(angle) + point.y * Mathf.Cos(angle) + pivot.y;
		return point;
	}


}
