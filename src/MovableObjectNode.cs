/*
 * A unit's place on the map and its walk along MapGraph. The place is either a node (currentNode)
 * or a point on an edge (currentEdge, at a distance from the edge's node1). MoveToNode and
 * MoveToMovableNode find the shortest way there over the edges (by edge distance) and each
 * ProcessMoveNode walks it by speed times the frame's time; a moving target is followed as it
 * moves. The unit faces the way it walks (SetDirection may turn it). Its state is MOVE while it
 * walks, WAIT while it stands idle (arrived or stopped), STOP when it was halted short of its
 * destination because no way leads there (isBlocked).
 *
 * The passage is that of the node the unit stands on or is nearer to; on an elevator edge it is
 * null. While active, the node is listed among its passage's entered targets; made inactive there
 * (a unit that died or left) it is listed among the passage's deleted units. A node made with
 * MovableObjectNode(false) is only a marker: it stands and measures but enters no passage.
 *
 * Teleports: a map node may send the units that reach it, walking the given way, to one of its
 * teleport nodes (MapNode.SetTeleport), where they stop; a node made not teleportable, and a walk
 * started with ignoreTeleport, passes through.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovableObjectNode
{
    private UnitModel _unit;
    private bool _active;
    private bool _teleportable = true;

    private MapNode _currentNode;
    private MapEdge _currentEdge;
    private float _edgePos;

    public PassageObjectModel currentPassage;
    private PassageObjectModel _prevPassage;
    private PassageObjectModel _registeredPassage;

    /// <summary>
    /// The size the unit is drawn at: its passage's scale factor.
    /// </summary>
    public float currentScale = 1f;

    private UnitDirection _direction = UnitDirection.RIGHT;
    private UnitDirection _moveDirection = UnitDirection.RIGHT;
    private MovableState _state = MovableState.WAIT;

    private List<MapNode> _path = new List<MapNode>();
    private MapNode _destNode;
    private MovableObjectNode _destMovable;
    private MapEdge _finalEdge;
    private float _finalPos;
    private MapNode _destAnchorNode;
    private MapEdge _destAnchorEdge;
    private bool _ignoreTeleport;
    private MapNode _pendingNode;

    /// <summary>
    /// Set when no way to the destination was found; blockedTimer counts the seconds since.
    /// </summary>
    public bool isBlocked;
    public float blockedTimer;

    /// <summary>
    /// With the position setter on, the unit is drawn at the set point; isIgnoreZValue takes the
    /// set point's z as well, otherwise the map's z is kept.
    /// </summary>
    public bool isIgnoreZValue;
    private bool _positionSetterEnabled;
    private Vector3 _positionSetter;

    public MovableObjectNode(bool active)
    {
        _active = active;
    }

    public MovableObjectNode(UnitModel unit)
    {
        _unit = unit;
    }

    public MapNode currentNode
    {
        get { return _currentNode; }
    }

    public MapEdge currentEdge
    {
        get { return _currentEdge; }
    }

    public UnitModel GetUnit()
    {
        return _unit;
    }

    /// <summary>
    /// The unit the passages are told about when this node enters or leaves them.
    /// </summary>
    public void SetPassageChangedParam(UnitModel unit)
    {
        _unit = unit;
    }

    public void SetTeleportable(bool teleportable)
    {
        _teleportable = teleportable;
    }

    public bool IsActive()
    {
        return _active;
    }

    /// <summary>
    /// An active node walks and is listed in its passage; an inactive one stands still and is
    /// listed among the passage's deleted units.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (_active == isActive)
        {
            return;
        }
        _active = isActive;
        if (!isActive)
        {
            StopMoving();
            if (_registeredPassage != null)
            {
                _registeredPassage.ExitUnit(this, true);
                _registeredPassage = null;
            }
        }
        else
        {
            UpdatePassage();
        }
    }

    #region Place

    public MapNode GetCurrentNode()
    {
        return _currentNode;
    }

    public MapEdge GetCurrentEdge()
    {
        return _currentEdge;
    }

    /// <summary>
    /// Puts the unit on node and stops it.
    /// </summary>
    public void SetCurrentNode(MapNode node)
    {
        StopMoving();
        PlaceOnNode(node);
    }

    /// <summary>
    /// Puts the unit where other stands (on its node or at its point of an edge) and stops it.
    /// </summary>
    public void SetCurrentEdge(MovableObjectNode other)
    {
        Assign(other);
    }

    /// <summary>
    /// Takes other's place, passage and facing; the unit stops.
    /// </summary>
    public void Assign(MovableObjectNode other)
    {
        StopMoving();
        if (other == null)
        {
            return;
        }
        _direction = other._direction;
        _prevPassage = other._prevPassage;
        if (other._currentEdge != null)
        {
            PlaceOnEdge(other._currentEdge, other._edgePos);
        }
        else
        {
            PlaceOnNode(other._currentNode);
        }
    }

    private void PlaceOnNode(MapNode node)
    {
        _currentNode = node;
        _currentEdge = null;
        _edgePos = 0f;
        UpdatePassage();
    }

    private void PlaceOnEdge(MapEdge edge, float pos)
    {
        _currentNode = null;
        _currentEdge = edge;
        _edgePos = Mathf.Clamp(pos, 0f, edge.distance);
        UpdatePassage();
    }

    public PassageObjectModel GetPassage()
    {
        return currentPassage;
    }

    /// <summary>
    /// The passage, or the last one the unit stood in while it is between passages.
    /// </summary>
    public PassageObjectModel GetPassageCheckPrev()
    {
        return currentPassage ?? _prevPassage;
    }

    public Sefira GetCurrentStandingSefira()
    {
        PassageObjectModel passage = GetPassageCheckPrev();
        return passage == null ? null : passage.GetSefira();
    }

    /// <summary>
    /// True while the unit rides between departments or stands in an elevator shaft.
    /// </summary>
    public bool InElevator()
    {
        if (_currentEdge != null && _currentEdge.type == "elevator")
        {
            return true;
        }
        return currentPassage != null && currentPassage.type == PassageType.VERTICAL;
    }

    /// <summary>
    /// True when the next edge of the walk is an elevator ride.
    /// </summary>
    public bool IsNextElevator
    {
        get
        {
            if (_path.Count == 0)
            {
                return false;
            }
            MapNode from = _currentNode;
            if (from == null)
            {
                return _currentEdge != null && _currentEdge.type == "elevator";
            }
            MapEdge edge = FindEdge(from, _path[0]);
            return edge != null && edge.type == "elevator";
        }
    }

    private void UpdatePassage()
    {
        PassageObjectModel passage = null;
        if (_currentNode != null)
        {
            passage = _currentNode.GetAttachedPassage();
        }
        else if (_currentEdge != null && _currentEdge.type != "elevator")
        {
            passage = _edgePos <= _currentEdge.distance / 2f ? _currentEdge.node1.GetAttachedPassage() : _currentEdge.node2.GetAttachedPassage();
        }
        if (passage != currentPassage)
        {
            if (currentPassage != null)
            {
                _prevPassage = currentPassage;
            }
            currentPassage = passage;
        }
        if (currentPassage != null)
        {
            currentScale = currentPassage.scaleFactor;
        }
        if (_active && _registeredPassage != currentPassage)
        {
            if (_registeredPassage != null)
            {
                _registeredPassage.ExitUnit(this, false);
            }
            _registeredPassage = currentPassage;
            if (_registeredPassage != null)
            {
                _registeredPassage.EnterUnit(this);
            }
        }
    }

    /// <summary>
    /// The point on the map the unit stands at (see isIgnoreZValue for the position setter).
    /// </summary>
    public Vector3 GetCurrentViewPosition()
    {
        Vector3 position = GetMapPosition();
        if (_positionSetterEnabled)
        {
            return new Vector3(_positionSetter.x, _positionSetter.y, isIgnoreZValue ? _positionSetter.z : position.z);
        }
        return position;
    }

    private Vector3 GetMapPosition()
    {
        if (_currentEdge != null)
        {
            float rate = _currentEdge.distance > 0f ? _edgePos / _currentEdge.distance : 0f;
            return Vector3.Lerp(_currentEdge.node1.GetPosition(), _currentEdge.node2.GetPosition(), rate);
        }
        if (_currentNode != null)
        {
            return _currentNode.GetPosition();
        }
        return Vector3.zero;
    }

    public void EnablePositionSetter(Vector3 position)
    {
        _positionSetterEnabled = true;
        _positionSetter = position;
    }

    public void DisablePositionSetter()
    {
        _positionSetterEnabled = false;
    }

    public UnitDirection GetDirection()
    {
        return _direction;
    }

    public void SetDirection(UnitDirection direction)
    {
        _direction = direction;
    }

    #endregion

    #region Distance

    /// <summary>
    /// The horizontal distance from a to b in a's size (divided by a's scale).
    /// </summary>
    public static float GetDistance(MovableObjectNode a, MovableObjectNode b)
    {
        float dx = Mathf.Abs(a.GetCurrentViewPosition().x - b.GetCurrentViewPosition().x);
        return a.currentScale > 0f ? dx / a.currentScale : dx;
    }

    /// <summary>
    /// The square of GetDistance(this, other), for comparing with a squared range.
    /// </summary>
    public float GetDistanceDouble(MovableObjectNode other)
    {
        float distance = GetDistance(this, other);
        return distance * distance;
    }

    /// <summary>
    /// A marker standing dist (in the unit's size) to the given side along the roads of the
    /// passage, or at the passage's end if it is nearer.
    /// </summary>
    public MovableObjectNode GetSideMovableNode(UnitDirection direction, float dist)
    {
        MovableObjectNode side = new MovableObjectNode(false);
        side.Assign(this);
        side._direction = direction;
        side.WalkSide(direction, dist * currentScale);
        return side;
    }

    /// <summary>
    /// Whether the unit can step any way to that side without leaving its passage.
    /// </summary>
    public bool CanMoveBy(UnitDirection direction)
    {
        MovableObjectNode side = GetSideMovableNode(direction, 0.1f);
        return Mathf.Abs(side.GetMapPosition().x - GetMapPosition().x) > 0.001f;
    }

    /// <summary>
    /// Walks dist (in the unit's size) to the given side, as far as the passage goes.
    /// </summary>
    public void MoveBy(UnitDirection direction, float dist)
    {
        MoveToMovableNode(GetSideMovableNode(direction, dist), false);
    }

    /// <summary>
    /// Moves this marker dist world units to the side over road edges whose ends share the
    /// passage it stands in.
    /// </summary>
    private void WalkSide(UnitDirection direction, float dist)
    {
        float sign = direction == UnitDirection.LEFT ? -1f : 1f;
        int guard = 0;
        while (dist > 0f && guard++ < 1000)
        {
            if (_currentEdge == null)
            {
                if (_currentNode == null)
                {
                    return;
                }
                MapEdge next = null;
                foreach (MapEdge edge in _currentNode.GetEdges())
                {
                    MapNode other = edge.ConnectedNode(_currentNode);
                    if (edge.type == "road" && other.GetAttachedPassage() == _currentNode.GetAttachedPassage()
                        && (other.GetPosition().x - _currentNode.GetPosition().x) * sign > 0f)
                    {
                        next = edge;
                        break;
                    }
                }
                if (next == null)
                {
                    return;
                }
                _currentEdge = next;
                _edgePos = next.node1 == _currentNode ? 0f : next.distance;
                _currentNode = null;
            }
            // The way along the edge that goes to the chosen side.
            float along = (_currentEdge.node2.GetPosition().x - _currentEdge.node1.GetPosition().x) * sign >= 0f ? 1f : -1f;
            float end = along > 0f ? _currentEdge.distance : 0f;
            float left = Mathf.Abs(end - _edgePos);
            if (left > dist)
            {
                _edgePos += along * dist;
                dist = 0f;
            }
            else
            {
                dist -= left;
                _currentNode = along > 0f ? _currentEdge.node2 : _currentEdge.node1;
                _currentEdge = null;
                _edgePos = 0f;
            }
        }
    }

    #endregion

    #region Walk

    public MovableState GetState()
    {
        return _state;
    }

    public bool IsMoving()
    {
        return _state == MovableState.MOVE;
    }

    public void StopMoving()
    {
        _state = MovableState.WAIT;
        _path.Clear();
        _destNode = null;
        _destMovable = null;
        _finalEdge = null;
        _pendingNode = null;
    }

    /// <summary>
    /// Ends the walk but holds the unit's place (STOP) instead of leaving it waiting (WAIT) for a
    /// way: a chase just started, a unit standing to strike. A new walk or StopMoving ends it.
    /// </summary>
    public void Halt()
    {
        StopMoving();
        isBlocked = false;
        _state = MovableState.STOP;
    }

    /// <summary>
    /// Walks to node by the shortest way.
    /// </summary>
    public void MoveToNode(MapNode node, bool ignoreTeleport)
    {
        StopMoving();
        if (node == null)
        {
            return;
        }
        _destNode = node;
        _ignoreTeleport = ignoreTeleport;
        _state = MovableState.MOVE;
        FindPath();
    }

    /// <summary>
    /// Walks to where target stands, following it while it moves.
    /// </summary>
    public void MoveToMovableNode(MovableObjectNode target, bool ignoreTeleport)
    {
        StopMoving();
        if (target == null || target == this)
        {
            return;
        }
        _destMovable = target;
        _ignoreTeleport = ignoreTeleport;
        _state = MovableState.MOVE;
        FindPath();
    }

    /// <summary>
    /// Finds the way from here to the destination: the nodes to pass and, for a destination on an
    /// edge, the point to stop at after the last node. Without a way the unit halts (STOP), blocked.
    /// </summary>
    private void FindPath()
    {
        _path.Clear();
        _finalEdge = null;
        _pendingNode = null;
        MapNode targetNode = _destNode;
        MapEdge targetEdge = null;
        float targetPos = 0f;
        if (_destMovable != null)
        {
            targetNode = _destMovable._currentNode;
            targetEdge = _destMovable._currentEdge;
            targetPos = _destMovable._edgePos;
            _destAnchorNode = targetNode;
            _destAnchorEdge = targetEdge;
        }
        if (targetNode == null && targetEdge == null)
        {
            SetBlocked();
            return;
        }

        // Both on the same edge: walk straight to the point.
        if (targetEdge != null && targetEdge == _currentEdge)
        {
            _finalEdge = targetEdge;
            _finalPos = targetPos;
            isBlocked = false;
            return;
        }

        Dictionary<MapNode, float> starts = new Dictionary<MapNode, float>();
        if (_currentNode != null)
        {
            starts[_currentNode] = 0f;
        }
        else if (_currentEdge != null)
        {
            starts[_currentEdge.node1] = _edgePos;
            starts[_currentEdge.node2] = _currentEdge.distance - _edgePos;
        }
        Dictionary<MapNode, float> ends = new Dictionary<MapNode, float>();
        if (targetEdge != null)
        {
            ends[targetEdge.node1] = targetPos;
            ends[targetEdge.node2] = Mathf.Min(targetEdge.distance - targetPos, ends.ContainsKey(targetEdge.node2) ? ends[targetEdge.node2] : float.MaxValue);
        }
        else
        {
            ends[targetNode] = 0f;
        }

        List<MapNode> path = ShortestPath(starts, ends);
        if (path == null)
        {
            SetBlocked();
            return;
        }
        isBlocked = false;
        blockedTimer = 0f;
        // Standing on the path's first node already: it needs no walk.
        if (path.Count > 0 && path[0] == _currentNode)
        {
            path.RemoveAt(0);
        }
        _path = path;
        if (targetEdge != null)
        {
            _finalEdge = targetEdge;
            _finalPos = targetPos;
        }
    }

    private void SetBlocked()
    {
        _path.Clear();
        _finalEdge = null;
        isBlocked = true;
        _state = MovableState.STOP;
    }

    /// <summary>
    /// Dijkstra over the map from the start nodes (with their starting costs) to the cheapest of
    /// the end nodes (with their remaining costs); null when none can be reached.
    /// </summary>
    private static List<MapNode> ShortestPath(Dictionary<MapNode, float> starts, Dictionary<MapNode, float> ends)
    {
        Dictionary<MapNode, float> dist = new Dictionary<MapNode, float>();
        Dictionary<MapNode, MapNode> prev = new Dictionary<MapNode, MapNode>();
        HashSet<MapNode> done = new HashSet<MapNode>();
        List<MapNode> open = new List<MapNode>();
        foreach (KeyValuePair<MapNode, float> start in starts)
        {
            dist[start.Key] = start.Value;
            open.Add(start.Key);
        }
        MapNode best = null;
        float bestCost = float.MaxValue;
        while (open.Count > 0)
        {
            MapNode node = open[0];
            foreach (MapNode candidate in open)
            {
                if (dist[candidate] < dist[node])
                {
                    node = candidate;
                }
            }
            open.Remove(node);
            if (!done.Add(node))
            {
                continue;
            }
            if (dist[node] >= bestCost)
            {
                break;
            }
            float endCost;
            if (ends.TryGetValue(node, out endCost) && dist[node] + endCost < bestCost)
            {
                bestCost = dist[node] + endCost;
                best = node;
            }
            foreach (MapEdge edge in node.GetEdges())
            {
                MapNode next = edge.ConnectedNode(node);
                if (next == null || done.Contains(next))
                {
                    continue;
                }
                float cost = dist[node] + edge.distance;
                float old;
                if (!dist.TryGetValue(next, out old) || cost < old)
                {
                    dist[next] = cost;
                    prev[next] = node;
                    open.Add(next);
                }
            }
        }
        if (best == null)
        {
            return null;
        }
        List<MapNode> path = new List<MapNode>();
        for (MapNode node = best; node != null; node = prev.ContainsKey(node) ? prev[node] : null)
        {
            path.Insert(0, node);
        }
        return path;
    }

    private static MapEdge FindEdge(MapNode from, MapNode to)
    {
        MapEdge result = null;
        foreach (MapEdge edge in from.GetEdges())
        {
            if (edge.ConnectedNode(from) == to && (result == null || edge.distance < result.distance))
            {
                result = edge;
            }
        }
        return result;
    }

    /// <summary>
    /// One step of the walk: speed world units per second for this frame's time. An inactive
    /// node does not walk.
    /// </summary>
    public void ProcessMoveNode(float speed)
    {
        if (!_active)
        {
            return;
        }
        if (_state == MovableState.STOP && isBlocked)
        {
            blockedTimer += Time.deltaTime;
        }
        if (_state != MovableState.MOVE)
        {
            return;
        }
        if (_destMovable != null && (_destMovable._currentNode != _destAnchorNode || _destMovable._currentEdge != _destAnchorEdge))
        {
            FindPath();
            if (_state != MovableState.MOVE)
            {
                return;
            }
        }
        else if (_destMovable != null && _finalEdge != null)
        {
            _finalPos = _destMovable._edgePos;
        }

        float remaining = speed * Time.deltaTime;
        int guard = 0;
        while (remaining > 0f && _state == MovableState.MOVE && guard++ < 100)
        {
            remaining = Step(remaining);
        }
        UpdatePassage();
    }

    /// <summary>
    /// Walks up to amount along the current edge or onto the next one; returns what is left.
    /// </summary>
    private float Step(float amount)
    {
        if (_currentEdge == null)
        {
            if (_currentNode == null)
            {
                StopMoving();
                return 0f;
            }
            if (_path.Count > 0)
            {
                MapNode next = _path[0];
                MapEdge edge = FindEdge(_currentNode, next);
                if (edge == null)
                {
                    FindPath();
                    return 0f;
                }
                _path.RemoveAt(0);
                EnterEdge(edge, _currentNode);
                _pendingNode = next;
                return amount;
            }
            if (_finalEdge != null && (_finalEdge.node1 == _currentNode || _finalEdge.node2 == _currentNode))
            {
                EnterEdge(_finalEdge, _currentNode);
                _pendingNode = null;
                return amount;
            }
            Arrive();
            return 0f;
        }

        // On an edge: toward the next node, or to the final point when no nodes are left.
        float goal;
        MapNode goalNode = null;
        if (_pendingNode != null && (_pendingNode == _currentEdge.node1 || _pendingNode == _currentEdge.node2))
        {
            goalNode = _pendingNode;
        }
        else if (_path.Count > 0 && (_path[0] == _currentEdge.node1 || _path[0] == _currentEdge.node2))
        {
            goalNode = _path[0];
            _path.RemoveAt(0);
        }
        if (goalNode != null)
        {
            goal = goalNode == _currentEdge.node1 ? 0f : _currentEdge.distance;
        }
        else if (_finalEdge == _currentEdge)
        {
            goal = _finalPos;
        }
        else
        {
            // Off the way (the destination moved): walk to the nearer end and look again.
            goalNode = _edgePos <= _currentEdge.distance / 2f ? _currentEdge.node1 : _currentEdge.node2;
            goal = goalNode == _currentEdge.node1 ? 0f : _currentEdge.distance;
        }
        _pendingNode = goalNode;

        float delta = goal - _edgePos;
        FaceAlong(delta);
        if (Mathf.Abs(delta) > amount)
        {
            _edgePos += Mathf.Sign(delta) * amount;
            return 0f;
        }
        amount -= Mathf.Abs(delta);
        _edgePos = goal;
        if (goalNode == null)
        {
            Arrive();
            return 0f;
        }
        _pendingNode = null;
        _currentEdge = null;
        _edgePos = 0f;
        _currentNode = goalNode;
        UpdatePassage();
        if (_finalEdge == null && _path.Count == 0 && _destNode != null && goalNode != _destNode)
        {
            FindPath();
        }
        CheckTeleport();
        return amount;
    }

    private void EnterEdge(MapEdge edge, MapNode from)
    {
        _currentEdge = edge;
        _edgePos = edge.node1 == from ? 0f : edge.distance;
        _currentNode = null;
        MapNode to = edge.ConnectedNode(from);
        Vector3 d = to.GetPosition() - from.GetPosition();
        _moveDirection = edge.type == "elevator" || Mathf.Abs(d.y) > Mathf.Abs(d.x) ? UnitDirection.ELEVATOR : (d.x < 0f ? UnitDirection.LEFT : UnitDirection.RIGHT);
    }

    /// <summary>
    /// Faces the way of a walk along the current edge (delta in edge distance); a vertical walk
    /// keeps the facing.
    /// </summary>
    private void FaceAlong(float delta)
    {
        float dx = (_currentEdge.node2.GetPosition().x - _currentEdge.node1.GetPosition().x) * delta;
        if (dx < 0f)
        {
            _direction = UnitDirection.LEFT;
        }
        else if (dx > 0f)
        {
            _direction = UnitDirection.RIGHT;
        }
    }

    private void Arrive()
    {
        StopMoving();
    }

    /// <summary>
    /// Sends the unit from a teleporting node it reached walking that node's way to one of the
    /// node's targets, where it stops.
    /// </summary>
    private void CheckTeleport()
    {
        if (!_teleportable || _ignoreTeleport || _currentNode == null)
        {
            return;
        }
        List<MapNode> targets = _currentNode.GetTeleportNodes();
        if (targets == null || targets.Count == 0)
        {
            return;
        }
        UnitDirection direction = _currentNode.GetTeleportDirection();
        if (direction != UnitDirection.OTHER && direction != _moveDirection)
        {
            return;
        }
        StopMoving();
        PlaceOnNode(targets[Random.Range(0, targets.Count)]);
    }

    #endregion
}
