/*
 * Checks Snake on its own, with no round running. The snake is built from a head cell and a
 * GameObject, and body nodes are grown at given cells. The tests check its cell list after moves,
 * growth and removals. Cells writes each node's position, head first, so one string compares the
 * whole body.
 */
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class SnakeTests : World
    {
        // A snake heading down the board: head at (7, 3), body at (7, 4) and (7, 5), as ClearField lays it.
        private static Snake ThreeNodes()
        {
            // Nodes grown at a given cell are marked initialized, so they count as already placed.
            Snake snake = new Snake( 7, 3, new GameObject( "Head" ) );
            snake.Grow( new GameObject( "Body1" ), new PositionVector( 7, 4 ) ).initialized = true;
            snake.Grow( new GameObject( "Body2" ), new PositionVector( 7, 5 ) ).initialized = true;
            return snake;
        }

        private static string Cells( Snake snake )
        {
            string cells = string.Empty;
            foreach ( Snake.SnakeNode node in snake.GetNodes() )
            {
                cells += "(" + node.position.x + "," + node.position.y + ")";
            }
            return cells;
        }

        [Fact]
        public void EachNodeTakesItsPredecessorsCell()
        {
            Snake snake = ThreeNodes();
            // Down lowers y: (7,3)(7,4)(7,5) becomes (7,2)(7,3)(7,4). Right then gives
            // (8,2)(7,2)(7,3), and each body node takes the cell its predecessor had.
            snake.Move( Direction.Down );
            snake.Move( Direction.Right );

            Assert.Equal( "(8,2)(7,2)(7,3)", Cells( snake ) );
            Assert.Equal( 8, snake.position.x );
        }

        [Fact]
        public void AnEatenNodeBouncesInBehindTheTail()
        {
            Snake snake = ThreeNodes();
            // A node grown without a cell is counted in NodeCount but stays uninitialized. After a
            // move it sits at index 3, the tail.
            Snake.SnakeNode eaten = snake.Grow( new GameObject( "Food" ) );

            Assert.Equal( 4, snake.NodeCount );
            Assert.Equal( 1, snake.UninitializedNodeCount );
            Assert.False( eaten.initialized );
            snake.Move( Direction.Down );
            eaten.initialized = true;
            Assert.Equal( 0, snake.UninitializedNodeCount );
            Assert.Same( eaten, snake.GetNode( 3 ) );
        }

        [Fact]
        public void DeleteAndShrinkTakeNodesAway()
        {
            Snake snake = ThreeNodes();
            // DeleteNode( 2 ) drops the tail. ShrinkHead then removes the head, so Body1 becomes
            // node 0.
            snake.DeleteNode( 2 );
            Assert.Equal( "(7,3)(7,4)", Cells( snake ) );

            snake.ShrinkHead();
            Assert.Equal( 1, snake.NodeCount );
            Assert.Equal( "Body1", snake.GetNode( 0 ).gameObject.name );
            snake.ShrinkHead();
            // Once the last node is gone, the position and node 0 are both null.
            Assert.Null( snake.position );
            Assert.Null( snake.GetNode( 0 ) );
        }
    }
}
