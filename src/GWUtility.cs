/*
 * Owns the grid maps used for pathing. Awake builds a ground map and a flying map of MapSizeX by
 * MapSizeZ cells, marks blocks from objects tagged GridNode and copies their field data. The
 * instance methods read and write only the ground map, while the static helpers convert between
 * Vector3 and float arrays and step an entity along a PathFinder route.
 */
using UnityEngine;
using GridWorld;

[AddComponentMenu("GridWorld/GridMap")]
public class GWUtility : MonoBehaviour
{
	public static GWUtility Instance = null;
	
	private const string m_NodeTag = "GridNode";
	public int MapSizeX =128;
	public int MapSizeZ =128;
	
	public bool m_debug = false;
	
	
	public MAPBound m_Bound;
	public Map  m_map;
	public Map  m_flymap;
		
	void Awake()
	{
		Instance = this;
		Build();
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	[ContextMenu("Build")]
	public void Build()
	{
		m_map = new Map(MapSizeX,MapSizeZ);
		m_flymap = new Map(MapSizeX,MapSizeZ);
		
		// Pass 0 fills the ground map and pass 1 the flying map, giving each cell its own empty
		// MapData.
		for(int t=0;t<2;++t)
		{
		for(int i=0;i<MapSizeX;++i)
		{
			for(int j=0;j<MapSizeZ;++j)
			{
				MapData data = new MapData();
				data.actor = null;
				data.fieldtype = MapData.FieldTypeID.NULL;
			
				if(t == 0)
					m_map.SetData(i,j,data);
				else m_flymap.SetData(i,j,data);
			}
		}
		}
		
		GameObject[] gn = GameObject.FindGameObjectsWithTag(m_NodeTag);
		foreach(GameObject go in gn)
		{
			GridNode gnode = go.GetComponent<GridNode>();
			Vector3 vn = go.transform.position;
			if(gnode.m_IsBlocked)
			{
				// Blocked nodes block both maps over m_NodeSize cells, with dynamic and speed set
				// to 0.
				m_map.SetBlock(vn.x,vn.z,gnode.m_NodeSize,0,0);
				m_flymap.SetBlock(vn.x,vn.z,gnode.m_NodeSize,0,0);
			}
			
			// Field data goes only to the ground-map cell at the node's truncated X/Z; a null cell
			// is skipped.
			MapData data = GetData((int)vn.x,(int)vn.z);
			if(data != null)
			{
				data.fieldtype = gnode.m_MapData.fieldtype;
				data.m_UpToLand = gnode.m_MapData.m_UpToLand;
				data.m_DownToWater = gnode.m_MapData.m_DownToWater;
			}
		}
	}
	
	/// <summary>
	/// Applies only to the ground map; the flying map keeps just the blocks set in Build.
	/// </summary>
	public void SetBlock(Vector3 pos,int size,int dynamic,float movespeed)
	{
		m_map.SetBlock(pos.x,pos.z,size,dynamic,movespeed);
	}

	public Vector3 GetTilePos(float x,float z)
	{
		float[] vec = new float[3];
		m_map.GetTileCenter(x,z,ref vec);
		
		Vector3 pos = new Vector3(vec[0],vec[1],vec[2]);
		return pos;
	}
	
	public bool IsBlocked(float x,float z,int size)
	{
		return m_map.IsBlocked(x,z,size);
	}
	
	public void SetData(float x,float z,MapData data)
	{
		m_map.SetData(x,z,data);
	}
	public MapData GetData(float x,float z)
	{
		return (MapData)m_map.GetData(x,z);
	}
	[System.Serializable]
	public class MapData
	{
		//entity pointer
		internal EntityBase actor;
		
		//field type
		public enum FieldTypeID{
			NULL=0,
			CanNotStand=1,
			GuardPosition=2,
			CanNotStandWater=3,
		};
		public FieldTypeID fieldtype;
		
		public bool m_UpToLand;
		public bool m_DownToWater;
		public bool m_hasItem;
	}
	[System.Serializable]
	public class MAPBound
	{
		public int leftX;
		public int leftZ;
		public int rightX=1;
		public int rightZ=1;
	}
	
	public bool IsInBound(Vector3 pos)
	{
		// Both ends are inclusive after truncation: with leftX 0 and rightX 1, an x of 1.9 counts
		// as 1 and is inside.
		if((int)pos.x >= m_Bound.leftX && (int)pos.z >= m_Bound.leftZ && (int)pos.x <= m_Bound.rightX && (int)pos.z <= m_Bound.rightZ)
			return true;
		else return false;
	}
	
	
	void OnDrawGizmos()
	{
		if(!m_debug) return;
		
		if(m_map == null)
		{
			return;
		}
		
		Gizmos.color = UnityEngine.Color.blue;
		float height = 0;
		// Draws a line at each integer X and Z, then a half-transparent red cube centred in each
		// blocked cell.
		for(int i=0;i<MapSizeX;++i)
		{
			Gizmos.DrawLine(new Vector3(i,height,0), new Vector3(i,height,MapSizeZ));
		}
		for(int i=0;i<MapSizeZ;++i)
		{
			Gizmos.DrawLine(new Vector3(0,height,i), new Vector3(MapSizeX,height,i));
		}
		Gizmos.color = UnityEngine.Color.red;
		for(int i=0;i<MapSizeX;++i)
		{
			for(int j=0;j<MapSizeZ;++j)
			{
				if(m_map.IsBlocked(i,j,0))
				{
					Gizmos.color = new Color(1.0f,0,0,0.5f);
					Gizmos.DrawCube(new Vector3(i+0.5f,height,j+0.5f),new Vector3(1,height+0.1f,1));
				}
			}
		}
	}
	
	public static float[] VectorToFloat(Vector3 vec)
	{
		float[] var = new float[3];
		var[0] = vec.x;
		var[1] = vec.y;
		var[2] = vec.z;
		
		return var;
	}
	public static Vector3 FloatToVector(float[] var)
	{
		return new Vector3(var[0],var[1],var[2]);
	}
	
	public static bool MoveToTarget(PathFinder finder,ref Transform entityTransform,float entityMoveSpeed,float entityRotSpeed,float tolerance)
	{
		// An empty route counts as arrived.
		if(finder.NodesCount <= 0)
		{
			return true;
		}
		
		Vector3 pos = entityTransform.position;
		float y = pos.y;
		// The finder works on the XZ plane: height is zeroed for the step and restored afterwards,
		// and only the yaw it returns is kept.
		pos.y = 0;
		float[] f_pos = VectorToFloat(pos);
		
		float rotY = entityTransform.eulerAngles.y;
		
		bool issrcarrived=false;
		issrcarrived = finder.MoveToTargetNode(ref f_pos,ref rotY,entityMoveSpeed,entityRotSpeed,tolerance);

		entityTransform.position = FloatToVector(f_pos);
		Vector3 newpos = entityTransform.position;
		newpos.y = y;
		entityTransform.position = newpos;
		entityTransform.eulerAngles = new Vector3(0,rotY,0);
		
		if(issrcarrived)
		{
			return true;
		}
		
		return false;
	}
}
