using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The snake on the board grid: its nodes in order, head first, each with its scene object and
/// the cell it stands on. Game moves the objects; this class only keeps the cells.
/// </summary>
public class Snake
{
    /// <summary>
    /// One body part. A node that is not initialized has just been eaten and is still bouncing
    /// in: it follows the body's cells behind the tail, and Game marks it initialized once its
    /// object lands on its cell.
    /// </summary>
    public class SnakeNode
    {
        private GameObject _gameObject;
        private CharacterController _characterController;

        internal SnakeNode(GameObject gameObject, PositionVector position)
        {
            _gameObject = gameObject;
            // Looked up once, so Game's null checks after a Destroy test this same component
            // instead of asking a destroyed object for one.
            _characterController = gameObject.GetComponent<CharacterController>();
            this.position = position;
        }

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public CharacterController characterController
        {
            get { return _characterController; }
        }

        public PositionVector position { get; internal set; }

        public bool initialized { get; set; }

        /// <summary>
        /// The object's world position on the ground plane, for comparing with touch points.
        /// </summary>
        public Vector3 horizontalPosition
        {
            get
            {
                Vector3 horizontal = _gameObject.transform.position;
                horizontal.y = 0f;
                return horizontal;
            }
        }
    }

    private List<SnakeNode> _nodes = new List<SnakeNode>();

    public Snake(int x, int y, GameObject head)
    {
        SnakeNode node = new SnakeNode(head, new PositionVector(x, y));
        // The head stands on its cell from the start; Game only initializes the nodes behind it.
        node.initialized = true;
        _nodes.Add(node);
    }

    /// <summary>
    /// The head's cell, or null once every node has fallen off.
    /// </summary>
    public PositionVector position
    {
        get { return _nodes.Count > 0 ? _nodes[0].position : null; }
    }

    public int NodeCount
    {
        get { return _nodes.Count; }
    }

    /// <summary>
    /// Nodes still bouncing in. They are always the last ones, since only Grow adds nodes.
    /// </summary>
    public int UninitializedNodeCount
    {
        get
        {
            int count = 0;
            foreach (SnakeNode node in _nodes)
            {
                if (!node.initialized)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Null outside the snake: the follow camera keeps asking for the head after the last node
    /// has fallen off.
    /// </summary>
    public SnakeNode GetNode(int index)
    {
        if (index < 0 || index >= _nodes.Count)
        {
            return null;
        }
        return _nodes[index];
    }

    public IEnumerable<SnakeNode> GetNodes()
    {
        return _nodes;
    }

    /// <summary>
    /// Steps the head one cell (Up and Down along the board's y, as Game.MoveSnake checks it) and
    /// moves every other node into the cell its predecessor left. Turns are resolved by Game
    /// before a step, so any other direction leaves the snake where it is.
    /// </summary>
    public void Move(Direction direction)
    {
        if (_nodes.Count == 0)
        {
            return;
        }

        PositionVector head = _nodes[0].position;
        PositionVector next = new PositionVector(head.x, head.y);
        switch (direction)
        {
            case Direction.Up:
                next.y++;
                break;
            case Direction.Down:
                next.y--;
                break;
            case Direction.Left:
                next.x--;
                break;
            case Direction.Right:
                next.x++;
                break;
            default:
                return;
        }

        // Nodes still bouncing in are carried too, so their cell runs down the body and reaches
        // the cell where they were eaten just as the tail leaves it; there they land.
        FollowPredecessors();
        _nodes[0].position = next;
    }

    /// <summary>
    /// Appends a node at the given cell. It counts as bouncing in until the caller marks it
    /// initialized.
    /// </summary>
    public SnakeNode Grow(GameObject go, PositionVector position)
    {
        SnakeNode node = new SnakeNode(go, new PositionVector(position.x, position.y));
        _nodes.Add(node);
        return node;
    }

    /// <summary>
    /// Appends an eaten character as a node still bouncing in. It starts on the tail's cell, so
    /// it is not taken for landed on the cell where it was eaten (where the head now is); the
    /// following moves carry it there.
    /// </summary>
    public SnakeNode Grow(GameObject go)
    {
        PositionVector start;
        if (_nodes.Count > 0)
        {
            PositionVector tail = _nodes[_nodes.Count - 1].position;
            start = new PositionVector(tail.x, tail.y);
        }
        else
        {
            Vector3 world = go.transform.position;
            start = new PositionVector(Mathf.RoundToInt(world.x), Mathf.RoundToInt(world.z));
        }

        SnakeNode node = new SnakeNode(go, start);
        _nodes.Add(node);
        return node;
    }

    /// <summary>
    /// Removes one node; the others keep their cells.
    /// </summary>
    public void DeleteNode(int index)
    {
        if (index >= 0 && index < _nodes.Count)
        {
            _nodes.RemoveAt(index);
        }
    }

    /// <summary>
    /// Drops the head during the fall-off sequence. The body keeps crawling into the cell the
    /// head fell from (each node takes its predecessor's cell), so every node falls in turn from
    /// the same place.
    /// </summary>
    public void ShrinkHead()
    {
        if (_nodes.Count == 0)
        {
            return;
        }

        FollowPredecessors();
        _nodes.RemoveAt(0);
    }

    private void FollowPredecessors()
    {
        // From the tail forward, so each node reads its predecessor's cell before that changes.
        for (int i = _nodes.Count - 1; i > 0; i--)
        {
            _nodes[i].position = _nodes[i - 1].position;
        }
    }
}
