using UnityEngine;

public class PathFinding : MonoBehaviour {
	
	// Tags
	private const string c_Waypoint 	= "WaypointID";
	private const string c_Weight		= "Weight";
	private const string c_Connection 	= "Connections";
	private const string c_Connect		= "Connect";
	private const string c_Position		= "Position";
	private const string c_Nodes		= "Nodes";
	private const string c_States		= "States";
	private const string c_Start		= "Start";
	private const string c_Stop			= "Stop";

	public class Node {
		public Vector3 Pos = Vector3.zero;
		public int[] Connections;
		public float Weight = 1;
		public int Waypoint;
		public bool Searched = false;

		public Node() {

		}
	
		public void AddConnector(int node) {
			// Can't add a negative connection
			if(node < 0) {
				// Negative values are dropped; duplicates are not checked and are appended again.
				return;
			}
			int newSize = 0;
			if(Connections != null) {
				newSize = Connections.Length;
			}
			// Allocate a new node
			int[] NewList = new int[newSize+1];
			for(int i = 0; i < newSize; ++i) {
				NewList[i] = Connections[i];
			}
			NewList[newSize] = node;
			Connections = NewList;
		}
	} // end of public class Node */

	public class PathState
	{
		public int start;
		public int destination;
		public float[] SearchWeights;	// The search weight is the preference for this node. Most are 0, but if you want to start favoring a path this can be set.
		public PathFinding path;
		public float distance;
		public SearchResult result;

		public PathState(int start, int dest, PathFinding p)
		{
			this.start				= start;
			this.destination		= dest;
			this.path				= p;
			this.SearchWeights		= new float[path.nodeList.Length];
			this.result				= p.CreateSearchResult();
		}

		/// <summary>
		/// Marks the current path as invalid.
		/// </summary>
		public void Reset()
		{
			// Buffers are rebuilt only when the node count changed; otherwise the existing result
			// is cleared and its storage reused.
			if( SearchWeights != null && SearchWeights.Length != path.nodeList.Length )
			{
				float[] weights = new float[path.nodeList.Length];
				for(int i=0; i<Mathf.Min(path.nodeList.Length, SearchWeights.Length); i++)
				{
					weights[i] = SearchWeights[i];
				}
				SearchWeights = weights;
				result = path.CreateSearchResult();
			}
			else
			{
				result.Reset();
			}
		}

		public SearchResult GetSearchResult()
		{
			if( !result.IsValidSearch )
			{
				if( SearchWeights != null )
				{
					int MaxList = Mathf.Min(result.SearchWeight.Length, SearchWeights.Length);
					for(int i=0; i<MaxList; i++)
					{
						result.SearchWeight[i] = SearchWeights[i];
					}
				}
				path.SearchPath(start, destination, ref result, null);
			}
			
			return result;
		}

		public float Distance
		{
			get
			{
				// The cached distance stays in place until this field is cleared, because Reset
				// does not clear it.
				if( distance > 0 )
				{
					// This won't unless the reset is called
					return distance;
				}
				// Get the distance to the current point
				if( !result.IsValidSearch )
				{
					GetSearchResult();
				}
				if( !result.IsValidSearch )
				{
					// 0 means no route exists between start and destination.
					return 0;
				}				
				distance = result.GetPath().Distance;
				return distance;
			}
		}
	}

	/* This is the result of a search */
	public class SearchResult {
		/* This is what we are returning by the search */
		/* This is the pre-allocated storage for all of the potential path nodes */
		// This is the list of node indexes that make up the final list
		public int[]	FinalNodeList;
		public int		FinalCount;
		public float	FinalWeight;	// Starting weight to search from

		/* This is the list of nodes currently in  the search */
		/* The maximum size is the number of nodes in the system */
		public int[]	NodeList;
		public float[]	SearchWeight;	// The search weight is the preference for this node. Most are 0, but if you want to start favoring a path this can be set.
		public int		Count;
		public PathFinding Path;
		public InterpVector3Array pathArray;
		/// <summary>
		/// Carries the total from earlier legs so later legs add to it; for example legs weighing
		/// 10 and 5 end with FinalWeight 15.
		/// </summary>
		public float		CurrentWeight;	// Current station we are at. This is used as a multiplier for the CURRENT node you are at. So if you were traversing (I.E. A to B was 10, B to C is 5). The weight starting from C would be 10. If you wanted to find a longish path, make the weight very big like 1000.0f

		public SearchResult() {

		}

		/* This resets the search path */
		public void Reset() {
			Count = 0;
			FinalCount = 0;
			FinalWeight = float.MaxValue;
			CurrentWeight = 0;			
			pathArray = null;
		}

		/* Reports if the path is good */
		public bool IsValidSearch {
			// A completed search always holds at least the start node, so a FinalCount of 0 means
			// no route was found.
			get { return (FinalCount > 0); }
		}

		public InterpVector3Array GetUniquePath()
		{
			// Always make a new one here
			Vector3[] vectorArray = new Vector3[FinalCount];			
			for(int i=0;i<FinalCount;i++)
			{
				vectorArray[i] = Path.nodeList[FinalNodeList[i]].Pos;
			}
				
			pathArray = new InterpVector3Array(vectorArray);
				
			return pathArray;
		}

		public InterpVector3Array GetPath()
		{
			if( pathArray == null )
			{
				pathArray = GetUniquePath();
			}
			return pathArray;
		}		
	}

	public Node [] nodeList;
	public PathState [] states;
	public string serializeData;
	public bool autoNormalize = true;
	public float autoNormalizeDistance = 10.0f;

	public int FindWaypointIndex(int waypointID) {
		Utils.Assert(nodeList != null, "Node list is null. Cannot find Waypoint ID.");
		for(int i = 0; i < nodeList.Length; ++i) {
			// A match returns the first node carrying that WaypointID; when none matches, index 0
			// comes back, the same as a match on the first node.
			if(nodeList[i].Waypoint == waypointID) {
				return i;
			}
		}
		// Give back a default
		return 0;
	}

	/// <summary>
	/// Distance is left untouched when nodeList is null; for an empty list it is set to
	/// float.MaxValue and 0 is returned.
	/// </summary>
	public int FindClosestNode(Vector3 pos, ref float distance) {
		if(nodeList == null) {
			return 0;
		}
		
		float hold = float.MaxValue;
		int index = 0;

		for(int i = 0; i < nodeList.Length; ++i) {
			Vector3 d = nodeList[i].Pos - pos;
			if(d.magnitude < hold) {				
				hold = d.magnitude;
				index = i;
			}
		}

		distance = hold;

		return index;
	}	

	public void NormalizePath(float distance)
	{
		// Repeats subdivision until a pass changes nothing, capped at 100 passes so a graph that
		// keeps changing still terminates.
		for(int i=0;NormalizePathInternal(distance) == true && i<100;i++)
		{
		}
	}
	
	/// <summary>
	/// Splits at most one over-long connection per node per pass; the break is needed because
	/// AllocateNode replaces nodeList while its connections are being walked.
	/// </summary>
	private bool NormalizePathInternal(float distance)
	{
		bool Changed = false;
		for(int i=0;i<nodeList.Length;i++)
		{
			if (nodeList[i].Connections != null )
			{
				Vector3 Pos = nodeList[i].Pos;
				for(int j=0;j<nodeList[i].Connections.Length;j++)
				{
					Vector3 NodePos = nodeList[nodeList[i].Connections[j]].Pos;
					Vector3 delta = Pos - NodePos;
					if( delta.magnitude > distance )
					{
						// Allocate a new between node
						Node other = AllocateNode();
						// With a 10 unit limit, a 25 unit link becomes 12.5 + 12.5, then on the
						// next pass 6.25 each, four links in all.
						other.Pos = Vector3.Lerp(Pos, NodePos, 0.5f);
						// Move the connection over
						int ThisNodeIndex = nodeList[i].Connections[j];
						// The node just allocated is always the last entry, so its index is the
						// old length.
						int index = nodeList.Length-1;
						bool Found = false;
						// If the far node links back to i, that back link is redirected to the
						// midpoint too; a one-way link stays one-way through the new node.
						if(nodeList[ThisNodeIndex].Connections != null)
						{
							for(int k=0;k<nodeList[ThisNodeIndex].Connections.Length;k++)
							{
								if( nodeList[ThisNodeIndex].Connections[k] == i )
								{
									Found = true;
									nodeList[ThisNodeIndex].Connections[k] = index;
									break;
								}
							}
						}
						if( Found == true )
						{
							other.AddConnector(i);
						}
						other.AddConnector( nodeList[i].Connections[j] );
						nodeList[i].Connections[j] = index;
						Changed = true;
						break;
					}
				}
			}
		}
		return Changed;
	}

	public Node AllocateNode() {
		int oldSize = 0;
		if(nodeList != null) {
			oldSize = nodeList.Length;
		}
		// Allocate a new node
		Node[] NewList = new Node[oldSize+1];
		for(int i = 0; i < oldSize; ++i) {
			NewList[i] = nodeList[i];
		}
		NewList[oldSize] = new Node();
		nodeList = NewList;
		return NewList[oldSize];
	}

	public PathState AllocateState() {
		int oldSize = 0;
		if(states != null) {
			oldSize = states.Length;
		}
		// Allocate a new node
		PathState[] NewList = new PathState[oldSize+1];
		for(int i = 0; i < oldSize; ++i) {
			NewList[i] = states[i];
		}
		NewList[oldSize] = new PathState(0, 0, this);
		states = NewList;
		return NewList[oldSize];
	}

	public SearchResult CreateSearchResult() {
		SearchResult newResult	= new SearchResult();
		// Each buffer is sized to the node count because a path can visit each node at most once,
		// so FinalNodeList and NodeList never need more room.
		if( newResult.FinalNodeList == null || newResult.FinalNodeList.Length < nodeList.Length ) {
			newResult.FinalNodeList = new int[nodeList.Length];
		}
		
		if(newResult.NodeList == null || newResult.NodeList.Length < nodeList.Length) {
			newResult.NodeList = new int[nodeList.Length];
		}
		
		if(newResult.SearchWeight == null || newResult.SearchWeight.Length < nodeList.Length) {
			newResult.SearchWeight = new float[nodeList.Length];
		}	
		newResult.Path		= this;
		newResult.Reset();
		return newResult;
	}
	
	public PathState GetPathState(int ID)
	{
		if( states == null)
			return null;
		
		return states[ID];
	}
	
	public int NumPathStates
	{
		get
		{
			if( states == null ) return 0;
			return states.Length;
		}
	}

	/* The search algorithm here is greedy, with a depth of 1.
	 * This decreases the number of possible paths to look
	 * at substantially. The second optimization is
	 * we keep a min/max weight. This 'shortcuts' the path
	 * if the path we are exploring is longer than the
	 * shortest path we have found, or it exhausts the search.
	 * This is an incredibly fast search and will do
	 * most of the heavy lifting in the game AI
	 */
	/* This function does the search for a path, it requires
	 * the nodeList structure to be pre-allocated and it
	 * will return a valid coordinate list in return.
	 * Return true/false needs to describe if the path was valid
	 */
	public void SearchPath(int startNode, int destination, ref SearchResult result, int[] searchThrough)
	{
		Utils.Assert(nodeList != null, "There is nothing to search.");
		Utils.Assert(result != null, "The result structure has not been setup properly yet");

		if(nodeList == null || result == null) {
			return;
		}

		result.Reset();
		// There is a list to search through first, so each entry acts 
		// like a sub start/destination
		if(searchThrough != null)
		{
			for(int i=0;i<searchThrough.Length;i++)
			{
				for(int park=0; park<nodeList.Length; park++)
				{
					nodeList[park].Searched = false;
				}
				SearchPathInternal(startNode, searchThrough[i], ref result, result.CurrentWeight);
				// NodeList is not reset between legs, so the final path holds every leg in order
				// with each via node appearing at the end of one leg and the start of the next.
				ContinueFromLastLeg(ref result);
				startNode = searchThrough[i];
			}
		}
		SearchPathInternal(startNode, destination, ref result, result.CurrentWeight);
	}
	
	public void SearchMultiStates(int [] stateList, ref SearchResult result)
	{
		Utils.Assert(nodeList != null, "There is nothing to search.");
		Utils.Assert(result != null, "The result structure has not been setup properly yet");

		if(nodeList == null || result == null) {
			return;
		}
		
		result.Count = 0;
		result.FinalCount = 0;
		result.FinalWeight = float.MaxValue;
		result.CurrentWeight = 0;
		
		if(stateList == null)
			return;
		
		for(int i=0;i<stateList.Length;i++)
		{
			for(int park=0; park<nodeList.Length; park++)
			{
				nodeList[park].Searched = false;
			}
			// Entries of stateList are indexes into states, not node indexes.
			SearchPathInternal(states[stateList[i]].start, states[stateList[i]].destination, ref result, result.CurrentWeight);
			ContinueFromLastLeg(ref result);
		}
	}
	
	public void SearchMultiStates(PathState [] stateList, ref SearchResult result)
	{
		Utils.Assert(nodeList != null, "There is nothing to search.");
		Utils.Assert(result != null, "The result structure has not been setup properly yet");

		if(nodeList == null || result == null) {
			return;
		}
		
		result.Count = 0;
		result.FinalCount = 0;
		result.FinalWeight = float.MaxValue;
		result.CurrentWeight = 0;
		
		if(stateList == null)
			return;
		
		for(int i=0;i<stateList.Length;i++)
		{
			for(int park=0; park<nodeList.Length; park++)
			{
				nodeList[park].Searched = false;
			}
			SearchPathInternal(stateList[i].start, stateList[i].destination, ref result, result.CurrentWeight);
			ContinueFromLastLeg(ref result);
		}
	}
	
	private void ContinueFromLastLeg(ref SearchResult result)
	{
		result.CurrentWeight = result.FinalWeight;
		result.FinalWeight = float.MaxValue;
		int needed = result.FinalCount + nodeList.Length;
		if( result.NodeList.Length < needed ) System.Array.Resize(ref result.NodeList, needed);
		if( result.FinalNodeList.Length < needed ) System.Array.Resize(ref result.FinalNodeList, needed);
		for(int i=0; i<result.FinalCount; i++) result.NodeList[i] = result.FinalNodeList[i];
		result.Count = result.FinalCount;
	}
	
	private void SearchPathInternal(int startNode, int destination, ref SearchResult result, float weight)
	{
		if(nodeList == null) {
			return;
		}
		
		// Depth of this call in NodeList; restored on exit so sibling branches reuse the same
		// slots instead of growing the list.
		int stackframe = result.Count;
		
		// Put the start node on the search list
		result.NodeList[result.Count] = startNode;
		result.Count++;

		// We've reached the destination
		if( startNode == destination ) {
			// Add in the weight of the destination node
			weight += result.SearchWeight[startNode] + nodeList[startNode].Weight;

			if( weight < result.FinalWeight ) {
				// Copy all the nodes backwards
				for(int i=0; i<result.Count; i++) {
					result.FinalNodeList[i] = result.NodeList[i];
				}
				result.FinalCount = result.Count;
				result.FinalWeight = weight;
			}
			result.Count = stackframe;
			return;
		}
		if( nodeList[startNode].Connections == null ) {
			result.Count = stackframe;
			return;
		}
		nodeList[startNode].Searched = true;
		for( int i=0; i<nodeList[startNode].Connections.Length; i++ ) {
			// The next node to look at
			int nodeToSearch = nodeList[startNode].Connections[i];
			// Don't search the same node twice. Shortcut
			if( nodeList[nodeToSearch].Searched == true ) {
				continue;
			}
			// If this path is longer than what we know, why search it any longer
			if( (weight+nodeList[nodeToSearch].Weight) > result.FinalWeight ) {
				continue;
			}
			// Recursive search from that node
			nodeList[nodeToSearch].Searched = true;
			SearchPathInternal( nodeToSearch, destination, ref result, weight+nodeList[nodeToSearch].Weight+result.SearchWeight[nodeToSearch] );
			nodeList[nodeToSearch].Searched = false;
		}
		// Reset the allocations on the return trip
		nodeList[startNode].Searched = false;
		result.Count = stackframe;
	}

	public void LoadNodeList() {
		Database DB = new Database();
	
		DB.LoadDatabase(serializeData);
	
		Database NodeDB = DB.GetSubDB(c_Nodes, false);
		if(NodeDB != null) {
			for(int i = 0; i < NodeDB.NumSubDB; ++i) {
				Database Node = NodeDB.GetSubDB(i);

				Node newNode = AllocateNode();
				newNode.Pos = Node.GetSerializableString(c_Position).GetVector3();
				newNode.Weight = Node.GetFloatValue(c_Weight, 1.0f);
				newNode.Waypoint = Node.GetIntValue(c_Waypoint, 0);
				Database Connections = Node.GetSubDB(c_Connection, false);
				if(Connections != null) {
					// Only the value of each int entry is kept; the names written by SaveNodeList
					// ("Connect0", "Connect1", ...) are read but ignored.
					newNode.Connections = new int[Connections.NumIntEntries];
					string name;
					int index;
					for(int connectIndex = 0; connectIndex < Connections.NumIntEntries; ++connectIndex) {					
						Connections.EnumIntEntries(connectIndex, out name, out index);
						newNode.Connections[connectIndex] = index;
					}
				}
			}
		}
		
		Database StateDB = DB.GetSubDB(c_States, false);
		if( StateDB != null ) {
			for(int i=0;i<StateDB.NumSubDB;i++)
			{
				Database State = StateDB.GetSubDB(i);
				
				PathState newState = AllocateState();
				newState.start = State.GetIntValue(c_Start,0);
				newState.destination = State.GetIntValue(c_Stop,0);
				
				SerializeData WeightData = State.GetSerializableString(c_Weight);
				
				// Initialize to the maximum size, either it's all the nodes, or some of the nodes
				int maxSize = Mathf.Max( WeightData.GetNumItems(), nodeList.Length );
				
				newState.SearchWeights = new float[maxSize];
				
				for(int z=0;z<WeightData.GetNumItems();z++)
				{
					newState.SearchWeights[z] = WeightData.GetFloat();
				}
			}
		}

	} // end of public void LoadNodeList() {*/

	/* Public function to read from the node list and
	 * write it out to the serialized string format that
	 * can be easily loaded and modified in the editor
	 */
	public void SaveNodeList() {

		Database ParentDatabase = new Database();
		Database NodeDB = ParentDatabase.CreateSubDB(c_Nodes);
		for(int i = 0; i < nodeList.Length; ++i) {
			// Sub-database names are only labels; LoadNodeList reads nodes by position, so the
			// order of nodeList is what keeps connection indexes valid.
			Database Node = NodeDB.CreateSubDB("Node"+i);
			SerializeData data = new SerializeData();
			data.SetVector3(nodeList[i].Pos);
			Node.AddIntEntry(c_Waypoint, nodeList[i].Waypoint);
			Node.SetStringValue(c_Position, data.ToString());
			Node.AddFloatEntry(c_Weight, nodeList[i].Weight);
			if(nodeList[i].Connections != null && nodeList[i].Connections.Length > 0) {
				Database Connections = Node.CreateSubDB(c_Connection);
				for(int n = 0; n < nodeList[i].Connections.Length; ++n) {
					Connections.AddIntEntry(c_Connect+n, nodeList[i].Connections[n]);
				}
			}
		}
		// This function allows the states to be saved out, TOTALLY optional
		// but if you have them you're saving them out.
		if( states != null )
		{
			Database StateDB = ParentDatabase.CreateSubDB(c_States);
			for(int i=0;i<states.Length;i++)
			{
				Database StateDatabase = StateDB.CreateSubDB("State " + i);
				StateDatabase.AddIntEntry(c_Start, states[i].start);
				StateDatabase.AddIntEntry(c_Stop, states[i].destination);
				SerializeData StateWeights = new SerializeData();
				for(int j=0;j<states[i].SearchWeights.Length;j++)
				{
					StateWeights.SetFloat(states[i].SearchWeights[j]);
				}
				StateDatabase.AddStringEntry(c_Weight, StateWeights.ToString());
			}
		}
		serializeData = ParentDatabase.ToString();
	}

	private void Start() {
		// Nodes already set up in the editor take precedence over serializeData; loading on top of
		// them would append duplicates, as AllocateNode only grows the list.
		if( nodeList == null)
			LoadNodeList();
		
		if( autoNormalize == true )
		{
			NormalizePath(autoNormalizeDistance);

			// Wanna precompute some stuff here related to each state
			if( states != null )
			{
				for(int i=0;i<states.Length;i++)
				{
					// States are reset after subdivision because nodes were added, and Reset
					// resizes their weight arrays and result buffers to the new node count.
					states[i].Reset();
				}
			}
		}
	}
	
	
	private void OnDrawGizmos() {
		// Render connections in single line only, this is just the editor version
		Gizmos.color = Color.gray;
		if(nodeList != null) {
			for(int i = 0; i < nodeList.Length; ++i) {
				if(nodeList[i].Connections != null) {
					for(int j = 0; j < nodeList[i].Connections.Length; ++j) {
						// The connection could become null mid 'destruction', so eh, weird
						if(nodeList[i].Connections[j] >= 0) {
							Gizmos.DrawLine(nodeList[i].Pos, nodeList[nodeList[i].Connections[j]].Pos);
						}
					}
				}
			}
		}
	}
}
