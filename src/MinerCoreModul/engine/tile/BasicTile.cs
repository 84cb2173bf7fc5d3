/*
 * Holds one board cell's grid position, bomb flag, neighbour count, visual variation and state
 * pair, and turns changes into callbacks for subscribers. Assigning State or StateAdditional, or
 * calling SetState, raises the change callback only when the value differs and a handler is
 * attached. MakeMarkByState stores a mark parameter that rides along as AnimationParam on the next
 * change raised through either setter, after which it goes back to Default. Serialize and
 * Deserialize use one space-separated line of five tokens.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation;

namespace MinerCoreModul.engine.tile
{
    /// <summary>
    /// Basic board tile.
    /// </summary>
    public class BasicTile : ITile
    {
        /// <summary>
        /// Each event wraps a protected delegate field so subclasses can invoke it directly; the
        /// accessors only combine or remove handlers.
        /// </summary>
        public event OnChangeState OnChangeStateEvent
        {
            add { onChangeStateEvent += value; }
            remove { onChangeStateEvent -= value; }
        }
        
        public event OnRemove OnRemoveEvent
        {
            add { onRemoveEvent += value; }
            remove { onRemoveEvent -= value; }
        }

        public event OnSelect OnSelectEvent
        {
            add { onSelectEvent += value; }
            remove { onSelectEvent -= value; }
        }
        
        public event OnSelect OnPreSelectEvent
        {
            add { onPreSelectEvent += value; }
            remove { onPreSelectEvent -= value; }
        }
        
        public event OnMarkTile OnMarkTileEvent
        {
            add { onMarkTileEvent += value; }
            remove { onMarkTileEvent -= value; }
        }
        
        public event OnOpenTilesAround OnOpenTilesAround
        {
            add { onOpenTilesAround += value; }
            remove { onOpenTilesAround -= value; }
        }
        
        public float ExplodePause { get; set; }

        /// <summary>
        /// PartiallyOpenBoardController matches these points with X as IndexI and Y as IndexJ.
        /// </summary>
        public List<Point> NeighborTiles { get; set; }

        protected OnChangeState onChangeStateEvent;
        protected OnRemove onRemoveEvent;
        protected OnSelect onSelectEvent;
        protected OnSelect onPreSelectEvent;

        protected OnMarkTile onMarkTileEvent;
        protected OnOpenTilesAround onOpenTilesAround;

        protected int _indexI;
        protected int _indexJ;
        protected bool _isBobm;

        protected float _textureRotation;
        protected int _randomHiddenStateIndex;
        protected int _randomBombStateIndex;

        protected TileStates _state;
        protected TileStatesAdditional _stateAdditional;

        /// <summary>
        /// Pending mark parameter, set by MakeMarkByState and reset to Default once a change event
        /// has carried it or SetState fires.
        /// </summary>
        private MarkTileParam _markParam;
        public MarkTileParam MarkParam
        {
            get { return _markParam;}
        }

        public BasicTile(int indexI, int indexJ)
        {
            _markParam = MarkTileParam.Default;
            _indexI = indexI;
            _indexJ = indexJ;
        }

        public TileStates State
        {
            get { return _state; }
            set
            {
                // The new value is stored even when equal; only the notification is skipped, so an
                // unchanged assignment keeps any pending mark parameter.
                TileStates oldVal = _state;
                _state = value;
                if (oldVal != value && onChangeStateEvent != null)
                {
                    ChangeStateEventArgs args = new ChangeStateEventArgs() { Tile = this, PrevTileState = oldVal, AnimationParam = _markParam };
                    onChangeStateEvent(args);
                    
                    // The args already hold the mark parameter, so resetting after the call only
                    // stops it carrying over to a later change.
                    _markParam = MarkTileParam.Default;
                } 
            }
        }

        /// <summary>
        /// Unlike the State setter, this skips the assignment entirely when the state is unchanged,
        /// and with a handler attached it resets the pending mark parameter before sending, so
        /// AnimationParam is Default while the effect and auto-update flags go through.
        /// </summary>
        public void SetState(TileStates state, ChangeStateEffectParams effectParam = ChangeStateEffectParams.Default, bool isAutoUpdate = false)
        {
            if (_state != state )
            {
                TileStates oldVal = _state;
                _state = state;
                if (onChangeStateEvent != null)
                {
                    _markParam = MarkTileParam.Default;
                    ChangeStateEventArgs args = new ChangeStateEventArgs() { Tile = this, PrevTileState = oldVal, AnimationParam = _markParam, EffectParam = effectParam, IsAutoUpdate = isAutoUpdate };
                    onChangeStateEvent(args);
                } 
            }
        }

        public TileStatesAdditional StateAdditional
        {
            get { return _stateAdditional; }
            set
            {
                TileStatesAdditional oldVal = _stateAdditional;
                _stateAdditional = value;
                if (oldVal != value && onChangeStateEvent != null)
                {
                    // Only PreviousStateAdditional is filled; PrevTileState keeps its default none
                    // here.
                    ChangeStateEventArgs args = new ChangeStateEventArgs() { Tile = this, PreviousStateAdditional = oldVal, AnimationParam = _markParam };
                    onChangeStateEvent(args);

                    _markParam = MarkTileParam.Default;
                } 
            }
        }

        /// <summary>
        /// Starts at -1 until the BombsAroundCount setter or Deserialize assigns a count.
        /// </summary>
        protected short _bombsAroundCount = -1;


        public virtual bool IsSpecialTile()
        {
            return false;
        }

        public void ForceRefreshState()
        {
            // Only Tile is set, so PrevTileState is none and the pending mark parameter is left as
            // it is.
            if (onChangeStateEvent != null)
            {
                onChangeStateEvent(new ChangeStateEventArgs() { Tile = this});
            }       
        }

        public void Select()
        {
            if (onSelectEvent != null)
            {
                onSelectEvent(this);
            }
        }

        public void InstantSelect()
        {
            if (onPreSelectEvent != null)
            {
                onPreSelectEvent(this);
            }
        }

        /// <summary>
        /// The mark parameter is stored only when a handler is attached; the new state goes to the
        /// handler but is not applied here.
        /// </summary>
        public virtual void MakeMarkByState(TileStates newState, MarkTileParam markParam)
        {
            if (onMarkTileEvent != null)
            {
                _markParam = markParam;
                onMarkTileEvent(this, newState);
            }
        }

        public void ClearTilesAround()
        {
            if (onOpenTilesAround != null)
            {
                onOpenTilesAround(this); 
            }
        }

        public void remove()
        {
            if (onRemoveEvent != null)
            {
                onRemoveEvent(this);  
            }
        }

        public short BombsAroundCount
        {
            get { return _bombsAroundCount; }
            set { _bombsAroundCount = value; }
        }

        public int IndexI
        {
            get { return _indexI; }
            set { _indexI = value; }
        }

        public int IndexJ
        {
            get { return _indexJ; }
            set { _indexJ = value; }
        }

        public Point GridPosition
        {
            get { return new Point(IndexI , IndexJ); }
        }

        public bool IsBobm
        {
            get { return _isBobm; }
            set { _isBobm = value; }
        }

        public int RandomHiddenStateIndex
        {
            get { return _randomHiddenStateIndex; }
            set { _randomHiddenStateIndex = value; }
        }

        public int RandomBombStateIndex
        {
            get { return _randomBombStateIndex; }
            set { _randomBombStateIndex = value; }
        }
        
        public float TextureRotation
        {
            get { return _textureRotation; }
            set { _textureRotation = value; }
        }

        public virtual void Deserialize(string data)
        {
            // Reads tokens 0, 1, 2 and 4 of the Serialize layout and skips token 3, so state is
            // not restored; "3 5 1 2 4" sets IndexI 3, IndexJ 5, IsBobm true, BombsAroundCount 4,
            // and fewer tokens or non-numeric ones throw.
            string[] tokens = data.Split(' ');
            IndexI = int.Parse(tokens[0]);
            IndexJ = int.Parse(tokens[1]);
            IsBobm = int.Parse(tokens[2]) == 1;
            BombsAroundCount = short.Parse(tokens[4]);
        }

        public virtual string Serialize()
        {
            // Layout: IndexI, IndexJ, bomb as 1 or 0, State as its integer, BombsAroundCount.
            return IndexI + " " + IndexJ + " " + (IsBobm ? 1 : 0) + " " + (int)State + " " + BombsAroundCount;
        }

        public void destroy()
        {
            
        }
    }
}
