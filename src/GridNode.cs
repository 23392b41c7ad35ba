/*
 * Editor marker for a grid cell. GWUtility.Build reads each GridNode-tagged object's size, block
 * flag and field data, and the gizmo icon shows the field type.
 */
using UnityEngine;
using GridWorld;

[AddComponentMenu("GridWorld/GridNode")]
public class GridNode : MonoBehaviour {
	public int m_NodeSize;
	
	public GWUtility.MapData m_MapData;

	public bool m_IsBlocked = true;
	
	void OnAwake()
	{
	}
	
	void OnDrawGizmos()
	{
		string filename = "GridNode.tif";
		if(m_MapData.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStand)
		{
			filename = "CanNotStand.tif";
		}else if(m_MapData.fieldtype == GWUtility.MapData.FieldTypeID.GuardPosition)
		{
			filename = "Bound.tif";
		}else if(m_MapData.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater)
		{
			filename = "CanNotStand2.tif";
		}
		
		Gizmos.DrawIcon(transform.position,filename);
	}
}
