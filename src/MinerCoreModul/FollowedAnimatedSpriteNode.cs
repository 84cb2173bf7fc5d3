/*
 * Keeps an animated sprite placed and scaled over another scene node. SetParams stores the node to
 * follow, a scale factor and an offset. UpdatePosition then runs once when loading finishes and
 * again before every draw. Each run sets the sprite's scale to the followed node's scene scale
 * times the factor. It then turns the followed node's position into global coordinates through its
 * parent and adds the offset multiplied by that new scale. While no node is set, or the followed
 * node has no parent, the sprite keeps its last placement.
 */
using System;
using Arkadium.GameEngine.Core;
using Arkadium.GameEngine.Maths;
using Arkadium.GameEngine.Rendering;
using Arkadium.GameEngine.Scenes.Nodes;
using Arkadium.GameEngine.Scenes.Partitioning;

namespace MinerCoreModul
{  
    public class FollowedAnimatedSpriteNode : MinerAnimatedSpriteNode
    {
        private ISceneNode NodeToFollow;
        private float InternalScale;
        private Vector2 InternalDisplacement;
        
        public FollowedAnimatedSpriteNode(ISpriteAnimationData animationData, string textureId, int frameWidth, int frameHeight) : base(animationData, textureId, frameWidth, frameHeight)
        {
            Loaded += AnimationIsLoaded;
        }
        public FollowedAnimatedSpriteNode(ISpriteAnimationData animationData, string textureResPath, string textureAtlasResPath, string timelineDataResPath) : base(animationData, textureResPath, textureAtlasResPath, timelineDataResPath)
        {
            Loaded += AnimationIsLoaded;
        }
        
        private void AnimationIsLoaded(object sender, EventArgs e)
        {
            // The handler unsubscribes itself, so this initial placement runs only on the first
            // Loaded event.
            Loaded -= AnimationIsLoaded;
            UpdatePosition();
        }
        
        public  void SetParams(ISceneNode node, float scale = 1, Vector2 displacement = default(Vector2))
        {
            NodeToFollow = node;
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
                Vector3 nodeScale = NodeToFollow.SceneTransform.ScaleVector;
                // Example: a followed scale of 2 and an InternalScale of 1.5 give ScaleX 3, so an
                // InternalDisplacement.X of 10 places the sprite 30 units right of the followed
                // node.
                ScaleX = nodeScale.X * InternalScale;
                ScaleY = nodeScale.Y * InternalScale;
                
                Vector3 globalPosition = NodeToFollow.Parent.ToGlobal(NodeToFollow.Position);
                
                globalPosition.X = globalPosition.X + (InternalDisplacement.X * ScaleX);
                globalPosition.Y = globalPosition.Y + (InternalDisplacement.Y * ScaleY);
                X = globalPosition.X;
                Y = globalPosition.Y;
            }
        }
        
        public override void Release()
        {
            base.Release();
            // Clearing the target turns later UpdatePosition calls into no-ops. The Loaded handler
            // is dropped as well, in case the node is released before loading has finished.
            Loaded -= AnimationIsLoaded;
            NodeToFollow = null;
        }
    }
}
