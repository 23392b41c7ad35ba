namespace GridWorld
{
	/// <summary>
	/// One unit's path finder on a Map: A* over tiles with 8 neighbours (straight 1, diagonal sqrt 2,
	/// no corner cutting), a path of tile centres ending on the exact target, and the unit's own
	/// dynamic block. Another finder's block stops planning only while that finder is not moving.
	/// Positions are float[3] {x,y,z} on the XZ plane; yaw is degrees, 0 faces +Z and 90 faces +X.
	/// </summary>
	public class PathFinder
	{
		const float Sqrt2 = 1.41421356f;
		static readonly int[] DX = { 1,-1,0,0, 1,-1,1,-1 };
		static readonly int[] DZ = { 0,0,1,-1, 1,1,-1,-1 };
		
		readonly Map m_Map;
		readonly bool m_IsBlock;
		readonly int m_Size;			// footprint side in tiles
		float m_X, m_Z;					// the unit's position, followed by MoveToTargetNode
		bool m_Moving;
		bool m_Active = true;			// false after Clear: the block is no longer moved
		
		// The dynamic block this finder holds: footprint corner and standing flag.
		bool m_Held, m_HeldStanding;
		int m_HeldX, m_HeldZ;
		
		// Remaining path: x,z pairs from index m_Next to m_Count.
		float[] m_Path = new float[32];
		int m_Count, m_Next;
		
		/// <summary>The group and move speed are taken as ActionBase gives them; passability uses neither.</summary>
		public PathFinder(Map map,float x,float z,bool isBlock,int size,int group,float moveSpeed)
		{
			m_Map = map;
			m_X = x;
			m_Z = z;
			m_IsBlock = isBlock;
			m_Size = Map.FootSize(size);
			if(m_IsBlock)
				Hold();
		}
		
		/// <summary>Path nodes left to walk; 0 without a path, after arrival or after Clear.</summary>
		public int NodesCount
		{
			get { return m_Count-m_Next; }
		}
		
		/// <summary>A moving unit's block does not stop other finders.</summary>
		public void SetMoving(bool moving)
		{
			m_Moving = moving;
			if(m_Active && m_Held)
				Hold();
		}
		
		/// <summary>
		/// Drops the path and stops following the unit. release frees the block; otherwise it is left
		/// standing where it is. Safe to call again; static blocks are never touched.
		/// </summary>
		public void Clear(bool release)
		{
			m_Count = m_Next = 0;
			m_Active = false;
			if(release)
				Release();
			else if(m_Held && !m_HeldStanding)
			{
				m_Map.AddDynamic(m_HeldX,m_HeldZ,m_Size,0,1);
				m_HeldStanding = true;
			}
		}
		
		/// <summary>Once per frame: moves the block to the unit's current tile.</summary>
		public void Update()
		{
			if(m_Active && m_IsBlock)
				Hold();
		}
		
		/// <summary>Yaw turned from curYaw toward 'to' by at most step degrees.</summary>
		public float RotateToTarget(float[] from,float[] to,float curYaw,float step)
		{
			float dx = to[0]-from[0], dz = to[2]-from[2];
			if(dx*dx+dz*dz < 1e-10f)
				return curYaw;
			return Turn(curYaw,Yaw(from[0],from[2],to[0],to[2]),step);
		}
		
		/// <summary>
		/// Where to stand for 'target': the exact point if its tile is passable, else the centre of the
		/// passable tile within n tiles (Chebyshev) nearest to 'from' (ties: nearest to the target).
		/// null when there is none or the target is off the map.
		/// </summary>
		public float[] LocateTarget(float[] from,float[] target,int n)
		{
			int tx = Map.Floor(target[0]), tz = Map.Floor(target[2]);
			if(m_Map.Index(tx,tz) < 0)
				return null;
			if(Passable(tx,tz))
				return new float[] { target[0],0,target[2] };
			
			float[] best = null;
			float bestD = 0, bestT = 0;
			for(int j=tz-n;j<=tz+n;++j)
				for(int i=tx-n;i<=tx+n;++i)
				{
					if((i == tx && j == tz) || !Passable(i,j))
						continue;
					float cx = i+0.5f, cz = j+0.5f;
					float d = Dist2(from[0],from[2],cx,cz), t = Dist2(target[0],target[2],cx,cz);
					if(best == null || d < bestD || (d == bestD && t < bestT))
					{
						best = new float[] { cx,0,cz };
						bestD = d;
						bestT = t;
					}
				}
			return best;
		}
		
		/// <summary>
		/// Replaces the path with the tile centres after the start tile, the last node being the exact
		/// target. Fails (no path) if the goal needs more than maxNodes steps. penetration walks
		/// straight to the target through anything.
		/// </summary>
		public bool BuildPathEx(float[] from,float[] target,int maxNodes,bool penetration)
		{
			m_Count = m_Next = 0;
			m_X = from[0];
			m_Z = from[2];
			int sx = Map.Floor(from[0]), sz = Map.Floor(from[2]);
			int tx = Map.Floor(target[0]), tz = Map.Floor(target[2]);
			if(!penetration && (sx != tx || sz != tz))
			{
				int s = m_Map.Index(sx,sz), t = m_Map.Index(tx,tz);
				if(s < 0 || t < 0 || Search(s,t,maxNodes,false) < 0)
					return false;
				int steps = m_Map.m_Steps[t];
				if(m_Path.Length < steps*2)
					m_Path = new float[steps*2];
				int w = m_Map.m_SizeX;
				for(int k=t,i=steps-1;k != s;k=m_Map.m_Parent[k],--i)
				{
					m_Path[i*2] = k%w+0.5f;
					m_Path[i*2+1] = k/w+0.5f;
				}
				m_Count = steps;
			}
			else m_Count = 1;
			m_Path[m_Count*2-2] = target[0];
			m_Path[m_Count*2-1] = target[2];
			return true;
		}
		
		/// <summary>
		/// Path length from 'from' to 'to' in world units (0 in the same tile), or -1 if not reachable
		/// within maxDist steps. The goal tile counts as free; the stored path is left alone.
		/// </summary>
		public float SearchPath(float[] from,float[] to,int maxDist)
		{
			int s = m_Map.Index(from[0],from[2]), t = m_Map.Index(to[0],to[2]);
			if(s < 0 || t < 0)
				return -1;
			if(s == t)
				return 0;
			return Search(s,t,maxDist,true);
		}
		
		/// <summary>
		/// Walks pos along the path by moveSpeed (carrying over past reached nodes) and turns rotY
		/// toward the way by at most rotSpeed degrees. True on arrival (the last node reached, or
		/// nearer than tolerance to it) and when the next node's tile was taken by a standing unit, so
		/// the caller plans again; the path is then empty.
		/// </summary>
		public bool MoveToTargetNode(ref float[] pos,ref float rotY,float moveSpeed,float rotSpeed,float tolerance)
		{
			if(NodesCount <= 0)
				return true;
			float x = pos[0], z = pos[2], sx = x, sz = z;
			int nx = Map.Floor(m_Path[m_Next*2]), nz = Map.Floor(m_Path[m_Next*2+1]);
			if((nx != Map.Floor(x) || nz != Map.Floor(z)) && !Passable(nx,nz))
			{
				m_Count = m_Next = 0;
				return true;
			}
			
			float left = moveSpeed;
			while(m_Next < m_Count)
			{
				float dx = m_Path[m_Next*2]-x, dz = m_Path[m_Next*2+1]-z;
				float d = (float)System.Math.Sqrt(dx*dx+dz*dz);
				if(d <= left)
				{
					x += dx; z += dz;
					left -= d;
					m_Next++;
				}
				else
				{
					x += dx/d*left; z += dz/d*left;
					break;
				}
			}
			
			// Face the node ahead, or the way just walked once the path is done.
			if(m_Next < m_Count)
				rotY = Turn(rotY,Yaw(x,z,m_Path[m_Next*2],m_Path[m_Next*2+1]),rotSpeed);
			else if(x != sx || z != sz)
				rotY = Turn(rotY,Yaw(sx,sz,x,z),rotSpeed);
			
			pos[0] = m_X = x;
			pos[2] = m_Z = z;
			if(m_Next < m_Count && Dist2(x,z,m_Path[m_Count*2-2],m_Path[m_Count*2-1]) < tolerance*tolerance)
				m_Next = m_Count;
			if(m_Next >= m_Count)
			{
				m_Count = m_Next = 0;
				return true;
			}
			return false;
		}
		
		// A* from tile s to tile t with at most maxSteps steps. Returns the cost or -1; the route is
		// left in the map's parent/steps buffers.
		float Search(int s,int t,int maxSteps,bool goalFree)
		{
			Map m = m_Map;
			m.BeginSearch();
			int stamp = m.m_Stamp, w = m.m_SizeX;
			int tx = t%w, tz = t/w;
			m.m_G[s] = 0;
			m.m_Parent[s] = -1;
			m.m_Steps[s] = 0;
			m.m_Seen[s] = stamp;
			m.Push(s,Heuristic(s%w,s/w,tx,tz));
			for(int cur=m.Pop();cur >= 0;cur=m.Pop())
			{
				if(cur == t)
					return m.m_G[t];
				if(m.m_Closed[cur] == stamp)
					continue;
				m.m_Closed[cur] = stamp;
				int steps = m.m_Steps[cur]+1;
				if(steps > maxSteps)
					continue;
				int cx = cur%w, cz = cur/w;
				for(int d=0;d<8;++d)
				{
					int x = cx+DX[d], z = cz+DZ[d];
					int k = m.Index(x,z);
					if(k < 0 || m.m_Closed[k] == stamp)
						continue;
					if(!(goalFree && k == t) && !Passable(x,z))
						continue;
					bool diag = d >= 4;
					if(diag && !(Passable(x,cz) && Passable(cx,z)))
						continue;
					float g = m.m_G[cur]+(diag ? Sqrt2 : 1);
					if(m.m_Seen[k] == stamp && g >= m.m_G[k])
						continue;
					m.m_Seen[k] = stamp;
					m.m_G[k] = g;
					m.m_Parent[k] = cur;
					m.m_Steps[k] = steps;
					m.Push(k,g+Heuristic(x,z,tx,tz));
				}
			}
			return -1;
		}
		
		// Free for this finder: the footprint on tile (i,j) is on the map, not statically blocked,
		// and holds no standing block but its own.
		bool Passable(int i,int j)
		{
			int n = m_Size, x0 = Map.FootStart(i,n), z0 = Map.FootStart(j,n);
			for(int z=z0;z<z0+n;++z)
				for(int x=x0;x<x0+n;++x)
				{
					int k = m_Map.Index(x,z);
					if(k < 0 || m_Map.m_Static[k])
						return false;
					int standing = m_Map.m_Standing[k];
					if(standing > 0 && m_Held && m_HeldStanding && x >= m_HeldX && x < m_HeldX+n && z >= m_HeldZ && z < m_HeldZ+n)
						standing--;
					if(standing > 0)
						return false;
				}
			return true;
		}
		
		// Puts this finder's block on the unit's current footprint with the current moving state.
		void Hold()
		{
			int n = m_Size;
			int x0 = Map.FootStart(Map.Floor(m_X),n), z0 = Map.FootStart(Map.Floor(m_Z),n);
			bool standing = !m_Moving;
			if(m_Held && x0 == m_HeldX && z0 == m_HeldZ && standing == m_HeldStanding)
				return;
			Release();
			m_Map.AddDynamic(x0,z0,n,1,standing ? 1 : 0);
			m_Held = true;
			m_HeldX = x0;
			m_HeldZ = z0;
			m_HeldStanding = standing;
		}
		
		void Release()
		{
			if(!m_Held)
				return;
			m_Map.AddDynamic(m_HeldX,m_HeldZ,m_Size,-1,m_HeldStanding ? -1 : 0);
			m_Held = false;
		}
		
		static float Heuristic(int x,int z,int tx,int tz)
		{
			int dx = System.Math.Abs(tx-x), dz = System.Math.Abs(tz-z);
			int lo = dx < dz ? dx : dz, hi = dx < dz ? dz : dx;
			return hi-lo+lo*Sqrt2;
		}
		
		static float Dist2(float ax,float az,float bx,float bz)
		{
			return (bx-ax)*(bx-ax)+(bz-az)*(bz-az);
		}
		
		// Heading from a to b as Core.PolarAngle2D gives it: 0 faces +Z, 90 faces +X.
		static float Yaw(float ax,float az,float bx,float bz)
		{
			return Core.PolarAngle2D(new UnityEngine.Vector3(ax,0,az),new UnityEngine.Vector3(bx,0,bz));
		}
		
		// cur turned toward desired by at most step degrees, the short way round. Reaching it returns
		// desired as is; otherwise the result is wrapped into [0,360).
		static float Turn(float cur,float desired,float step)
		{
			float d = (desired-cur)%360;
			if(d > 180) d -= 360;
			else if(d < -180) d += 360;
			if(System.Math.Abs(d) <= step)
				return desired;
			float r = (cur+(d > 0 ? step : -step))%360;
			return r < 0 ? r+360 : r;
		}
	}
}
