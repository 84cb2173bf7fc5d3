/*
 * Wraps a board ITile for the solver. The constructor copies its indices, bomb data and neighbour
 * coordinates and subscribes to its state-change event, so bomb count and flag are refreshed
 * whenever the board tile changes. The solver keeps its own State. SetState pushes a state back to
 * the board only when asked. Destroy must be called to detach the event handler.
 */
using System.Collections.Generic;
using Windows.Foundation;
using MinerCoreModul.engine.tile;

namespace MinesweeperCore.Solver
{
    internal class TileSolver
    {
        public int BombsAroundCount;
        public int IndexI;
        public int IndexJ;
        private TileStates state;
        public bool IsBobm;

        public List<Point> NeighborTiles;

        public TileStates State
        {
            get { return state; }
            private set { state = value; }
        }

        private readonly bool animate;
        public ITile Tile;

        internal TileSolver(ITile boardTile, bool isAnimate)
        {
            Tile = boardTile;
            // This subscription keeps the solver attached to the board tile until Destroy removes
            // it.
            Tile.OnChangeStateEvent += TileOnChangeStateEvent;
            IndexI = Tile.IndexI;
            IndexJ = Tile.IndexJ;
            // This runs before the animate field is assigned, so it sees the default value false
            // and does not copy State here; the assignment after ConvertNeighborTiles copies it.
            SetLocalValues();
            ConvertNeighborTiles();
            State = boardTile.State;
            animate = isAnimate;
        }

        /// <summary>
        /// The parameter shadows the field. The local State always changes, and the board tile is
        /// written only when this call passes true.
        /// </summary>
        public void SetState(TileStates state, bool animate = false)
        {
            State = state;
            if (animate)
            {
                Tile.State = state;
            }
        }


        /// <summary>
        /// Runs on every board state change. State is copied only when the field animate is true;
        /// otherwise the solver keeps its own state.
        /// </summary>
        private void SetLocalValues()
        {
            BombsAroundCount = Tile.BombsAroundCount;
            if (animate)
            {
                State = Tile.State;
            }
            IsBobm = Tile.IsBobm;
        }

        private void TileOnChangeStateEvent(ChangeStateEventArgs args)
        {
            SetLocalValues();
        }

        private void ConvertNeighborTiles()
        {
            // Coordinates are copied into a new list, so later changes to the tile's own neighbour
            // list do not reach it.
            NeighborTiles = new List<Point>();

            var points = Tile.NeighborTiles;
            foreach (var point in points)
            {
                NeighborTiles.Add(new Point(point.X, point.Y));
            }
        }

        public void Destroy()
        {
            if (NeighborTiles != null)
            {
                NeighborTiles.Clear();
            }
            // A second call finds Tile null and skips the unsubscribe.
            if (Tile != null)
            {
                Tile.OnChangeStateEvent -= TileOnChangeStateEvent;
                Tile = null;
            }
        }
    }
}
