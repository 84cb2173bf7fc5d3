/*
 * Attaches a particle effect to another scene node. Unlike the sprite version, it converts the
 * followed node's global position from screen to world coordinates through the main 3D camera. It
 * also redoes scale and position only when the cached values differ. Once loaded, it places
 * itself, and if IsLoop is set it triggers itself again after each completion while the followed
 * node still has a parent. Whenever the followed node is missing or detached, UpdatePosition calls
 * Release, which removes the effect from its parent and drops its handlers.
 */
using System;
using Arkadium.GameEngine.Core;
using Arkadium.GameEngine.Maths;
using Arkadium.GameEngine.Rendering;
using Arkadium.GameEngine.Scenes.Nodes;
using Arkadium.GameEngine.Scenes.Partitioning;
using MinerCoreModul.Common;

namespace MinerCoreModul
{
    public class FollowedParticleEffectNode : ParticleEffectNode
    {
        private ISceneNode NodeToFollow;
        
        private float InternalScale;
        private Vector2 InternalDisplacement;
        
        private Vector3 NodePosition;
        private Vector3 NodeScale;

        /// <summary>
        /// This is read only in the Loaded handler, so it must be set before loading ends to have
        /// any effect.
        /// </summary>
        public bool IsLoop { get; set; }
        
        public FollowedParticleEffectNode(string effectResPath) : base(effectResPath)
        {
            Loaded += FollowedParticleEffectNodeLoaded;
        }
 
        private void FollowedParticleEffectNodeLoaded(object sender, EventArgs e)
        {
            Loaded -= FollowedParticleEffectNodeLoaded;
            
            UpdatePosition();
            if (IsLoop)
            {
                Completed += TriggerCompleted;
                Trigger();
            }
        }
        
        private void TriggerCompleted(object sender, EventArgs e)
        {
            // A looping effect stops once its target is gone or detached, instead of triggering
            // again.
            if (NodeToFollow == null || NodeToFollow.Parent == null)
            {
                Release();
            }
            else
            {
                Trigger();
            }
        }
        
        public void SetParams(ISceneNode node, float scale = 1, Vector2 displacement = default(Vector2))
        {
            NodeToFollow = node;
            ParticlesFollowNode = true;
            InternalScale = scale;
            InternalDisplacement = displacement;
        }
        
        public override void PreDraw(GameTime time, DefaultSceneGraphVisitor graphVisitor, IBaseMaterial lastMaterial)
        {
            base.PreDraw(time, graphVisitor, lastMaterial);
            UpdatePosition();
        }
        
        private void UpdatePosition()
        {
             if (NodeToFollow != null && NodeToFollow.Parent != null)
            {
                // NodeScale starts as the zero vector, so the first pass copies the scale unless
                // the followed node's scale is itself zero.
                if(!NodeScale.Equals(NodeToFollow.SceneTransform.ScaleVector))
                {
                    NodeScale = NodeToFollow.SceneTransform.ScaleVector;
                    ScaleX = NodeScale.X * InternalScale;
                    ScaleY = NodeScale.Y * InternalScale;
                }                
                Vector3 newPosition = NodeToFollow.Parent.ToGlobal(NodeToFollow.Position);
                // NodePosition caches the followed node's position before the offset is added, so
                // the offset and the camera conversion are repeated only when that node moves.
                if(!NodePosition.Equals(newPosition))
                {
                    NodePosition = new Vector3(newPosition.X , newPosition.Y, newPosition.Z);
                    newPosition.X = (newPosition.X + (InternalDisplacement.X * ScaleX));
                    newPosition.Y = (newPosition.Y + (InternalDisplacement.Y * ScaleY));
                    // Screen coordinates are truncated to int before the camera maps them into
                    // world space; for example, 120.7 becomes 120.
                    Vector3 worldPosition = this.Scene.ScreenToWorld(this.Scene.GetCamera(MinesweeperCameras.MinesweeperMainCamera3D.ToString()), (int)newPosition.X, (int)newPosition.Y);
                    X = worldPosition.X;
                    Y = worldPosition.Y;
                }                
            }
            else 
            {
                Release();
            }
        }
        
        /// <summary>
        /// The Parent check lets Release run again after the effect has already been detached.
        /// </summary>
        public void Release()
        {
            Completed -= TriggerCompleted;
            if(Parent != null)
                Parent.RemoveChild(this);
            Loaded -= FollowedParticleEffectNodeLoaded;
            NodeToFollow = null; 
        }
    }
}
