namespace GridWorld
{
	/// <summary>
	/// A grid of 1x1 tiles from the world origin: tile (i,j) covers X in [i,i+1) and Z in [j,j+1).
	/// Each tile holds an opaque data object, a static block flag and two counters of dynamic blocks
	/// placed by path finders: all of them, and the standing (not moving) ones. Flat arrays keep it
	/// cheap; the A* scratch buffers are only made on the first search.
	/// </summary>
	public class Map
	{
		internal readonly int m_SizeX;
		internal readonly int m_SizeZ;
		readonly object[] m_Data;
		internal readonly bool[] m_Static;
		internal readonly int[] m_Dynamic;		// every dynamic block on the tile
		internal readonly int[] m_Standing;		// dynamic blocks whose finder is not moving
		
		// A* scratch shared by every finder on this map (one search at a time).
		internal float[] m_G;
		internal int[] m_Parent;
		internal int[] m_Steps;
		internal int[] m_Seen;					// search stamp: the tile was reached in this search
		internal int[] m_Closed;				// search stamp: the tile was expanded in this search
		internal int m_Stamp;
		int[] m_Heap = new int[64];				// open list: binary heap of tiles by key
		float[] m_Key = new float[64];
		int m_HeapCount;
		
		public Map(int sizeX,int sizeZ)
		{
			m_SizeX = sizeX < 0 ? 0 : sizeX;
			m_SizeZ = sizeZ < 0 ? 0 : sizeZ;
			int n = m_SizeX*m_SizeZ;
			m_Data = new object[n];
			m_Static = new bool[n];
			m_Dynamic = new int[n];
			m_Standing = new int[n];
		}
		
		/// <summary>Tile index of a world position, or -1 outside the map.</summary>
		internal int Index(float x,float z)
		{
			return Index(Floor(x),Floor(z));
		}
		internal int Index(int i,int j)
		{
			if(i < 0 || j < 0 || i >= m_SizeX || j >= m_SizeZ)
				return -1;
			return j*m_SizeX+i;
		}
		internal static int Floor(float v)
		{
			return (int)System.Math.Floor(v);
		}
		
		/// <summary>First tile of the n x n footprint (n = max(size,1)) that contains tile i.</summary>
		internal static int FootStart(int i,int n)
		{
			return i-(n-1)/2;
		}
		internal static int FootSize(int size)
		{
			return size < 1 ? 1 : size;
		}
		
		/// <summary>Stores the reference; ignored outside the map.</summary>
		public void SetData(float x,float z,object d)
		{
			int k = Index(x,z);
			if(k >= 0)
				m_Data[k] = d;
		}
		
		/// <summary>The stored object, or null outside the map.</summary>
		public object GetData(float x,float z)
		{
			int k = Index(x,z);
			return k < 0 ? null : m_Data[k];
		}
		
		/// <summary>
		/// dynamic == 0 marks a permanent level obstacle. Any other value adds an anonymous dynamic
		/// block that is standing when moveSpeed is 0 (path finders place their own blocks).
		/// </summary>
		public void SetBlock(float x,float z,int size,int dynamic,float moveSpeed)
		{
			int n = FootSize(size);
			int x0 = FootStart(Floor(x),n), z0 = FootStart(Floor(z),n);
			if(dynamic == 0)
			{
				for(int j=z0;j<z0+n;++j)
					for(int i=x0;i<x0+n;++i)
					{
						int k = Index(i,j);
						if(k >= 0)
							m_Static[k] = true;
					}
			}
			else AddDynamic(x0,z0,n,1,moveSpeed == 0 ? 1 : 0);
		}
		
		/// <summary>True if any tile of the footprint is blocked (static or dynamic) or off the map.</summary>
		public bool IsBlocked(float x,float z,int size)
		{
			int n = FootSize(size);
			int x0 = FootStart(Floor(x),n), z0 = FootStart(Floor(z),n);
			for(int j=z0;j<z0+n;++j)
				for(int i=x0;i<x0+n;++i)
				{
					int k = Index(i,j);
					if(k < 0 || m_Static[k] || m_Dynamic[k] > 0)
						return true;
				}
			return false;
		}
		
		/// <summary>Centre of the tile under (x,z), at y 0.</summary>
		public void GetTileCenter(float x,float z,ref float[] c)
		{
			if(c == null || c.Length < 3)
				c = new float[3];
			c[0] = Floor(x)+0.5f;
			c[1] = 0;
			c[2] = Floor(z)+0.5f;
		}
		
		/// <summary>Adds (or with negative counts removes) a dynamic block on a footprint, clipped to the map.</summary>
		internal void AddDynamic(int x0,int z0,int n,int dynamic,int standing)
		{
			for(int j=z0;j<z0+n;++j)
				for(int i=x0;i<x0+n;++i)
				{
					int k = Index(i,j);
					if(k < 0)
						continue;
					m_Dynamic[k] += dynamic;
					m_Standing[k] += standing;
				}
		}
		
		/// <summary>Starts a new search: makes the scratch buffers once and bumps the stamp.</summary>
		internal void BeginSearch()
		{
			if(m_G == null)
			{
				int n = m_SizeX*m_SizeZ;
				m_G = new float[n];
				m_Parent = new int[n];
				m_Steps = new int[n];
				m_Seen = new int[n];
				m_Closed = new int[n];
			}
			m_HeapCount = 0;
			if(++m_Stamp == int.MaxValue)
			{
				System.Array.Clear(m_Seen,0,m_Seen.Length);
				System.Array.Clear(m_Closed,0,m_Closed.Length);
				m_Stamp = 1;
			}
		}
	
		internal void Push(int tile,float key)
		{
			if(m_HeapCount == m_Heap.Length)
			{
				System.Array.Resize(ref m_Heap,m_HeapCount*2);
				System.Array.Resize(ref m_Key,m_HeapCount*2);
			}
			int c = m_HeapCount++;
			while(c > 0)
			{
				int p = (c-1)/2;
				if(!Before(tile,key,m_Heap[p],m_Key[p]))
					break;
				m_Heap[c] = m_Heap[p]; m_Key[c] = m_Key[p];
				c = p;
			}
			m_Heap[c] = tile; m_Key[c] = key;
		}
		
		/// <summary>Takes the tile with the lowest key (ties: lowest index), or returns -1 when empty.</summary>
		internal int Pop()
		{
			if(m_HeapCount == 0)
				return -1;
			int top = m_Heap[0];
			int tile = m_Heap[--m_HeapCount];
			float key = m_Key[m_HeapCount];
			int c = 0;
			while(true)
			{
				int ch = c*2+1;
				if(ch >= m_HeapCount)
					break;
				if(ch+1 < m_HeapCount && Before(m_Heap[ch+1],m_Key[ch+1],m_Heap[ch],m_Key[ch]))
					ch++;
				if(!Before(m_Heap[ch],m_Key[ch],tile,key))
					break;
				m_Heap[c] = m_Heap[ch]; m_Key[c] = m_Key[ch];
				c = ch;
			}
			m_Heap[c] = tile; m_Key[c] = key;
			return top;
		}
		static bool Before(int a,float ka,int b,float kb)
		{
			return ka < kb || (ka == kb && a < b);
		}
	}
}
