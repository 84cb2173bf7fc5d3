// Stand-in for the Arkadium game engine, which is not rebuilt here: just the types and members
// that the project calls. It does the plain work they rely on: a node added under a scene gets
// its Parent and Scene and raises Loaded; ToGlobal adds the parents' positions; ScreenToWorld
// maps a screen point to the same world point; GetSound gives one sound per id; and the host's
// frame step, Scene.Draw, calls PreDraw on every node and moves every playing sheet on a frame.
// Nothing is rendered and no sound is heard.
using System;
using System.Collections.Generic;
using System.Linq;
using Arkadium.GameEngine.Core;
using Arkadium.GameEngine.Maths;
using Arkadium.GameEngine.Rendering;
using Arkadium.GameEngine.Scenes.Partitioning;
using Arkadium.GameEngine.Sounds;
using Arkadium.GameEngine.View;

namespace Arkadium.GameEngine.Maths
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }
}

namespace Arkadium.GameEngine.Core
{
    public class GameTime
    {
    }

    public static class Console
    {
        public static void Trace(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }

    public static class EngineManagers
    {
        public static SoundManager Sounds { get; } = new SoundManager();

        public static Display Display { get; } = new Display();
    }
}

namespace Arkadium.GameEngine.View
{
    public class Display
    {
        public int Width { get; set; }
    }

    public class Camera
    {
        public string Name { get; set; }
    }
}

namespace Arkadium.GameEngine.Rendering
{
    public interface IBaseMaterial
    {
    }

    public enum DepthBufferUsage
    {
        DepthBufferUsageON,
        DepthBufferUsageOFF
    }

    public class Renderer
    {
        public DepthBufferUsage DepthBufferMode { get; set; }
    }
}

namespace Arkadium.GameEngine.Sounds
{
    public enum SoundState
    {
        Stopped,
        Playing
    }

    public interface ISound
    {
        float Pan { get; set; }
        bool MultiInstancePlay { get; }
        void Play();
    }

    public class Sound : ISound
    {
        public float Pan { get; set; }
        public bool MultiInstancePlay { get; set; }
        public SoundState State { get; private set; }

        public void Play()
        {
            State = SoundState.Playing;
        }
    }

    public class SoundManager
    {
        private readonly Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();

        public ISound GetSound(string id)
        {
            if (!sounds.ContainsKey(id))
            {
                sounds.Add(id, new Sound());
            }
            return sounds[id];
        }
    }
}

namespace Arkadium.GameEngine.Scenes.Partitioning
{
    public class DefaultSceneGraphVisitor
    {
    }
}

namespace Arkadium.GameEngine.Scenes.Nodes
{
    public interface ISceneNode
    {
        ISceneNode Parent { get; }
        Vector3 Position { get; }
        SceneTransform SceneTransform { get; }
        Vector3 ToGlobal(Vector3 position);
        void AddChild(ISceneNode child);
        void RemoveChild(ISceneNode child);
    }

    public class SceneTransform
    {
        public Vector3 ScaleVector { get; set; }
    }

    public class AnimationiCompleteEventArgs : EventArgs
    {
        public string CompletedAnimation { get; set; }
    }

    public class SceneNode : ISceneNode
    {
        private readonly List<SceneNode> children = new List<SceneNode>();

        public event EventHandler Loaded;

        public ISceneNode Parent { get; private set; }
        public Scene Scene { get; private set; }
        public IReadOnlyList<SceneNode> Children { get { return children; } }
        public float X { get; set; }
        public float Y { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public int Layer { get; set; }

        public Vector3 Position
        {
            get { return new Vector3(X, Y, 0); }
        }

        public SceneTransform SceneTransform
        {
            get
            {
                var scale = new Vector3(ScaleX, ScaleY, 1);
                if (Parent != null)
                {
                    var parentScale = Parent.SceneTransform.ScaleVector;
                    scale = new Vector3(scale.X * parentScale.X, scale.Y * parentScale.Y, 1);
                }
                return new SceneTransform { ScaleVector = scale };
            }
        }

        public Vector3 ToGlobal(Vector3 position)
        {
            for (SceneNode node = this; node != null; node = (SceneNode)node.Parent)
            {
                position.X += node.X;
                position.Y += node.Y;
            }
            return position;
        }

        public void AddChild(ISceneNode child)
        {
            var node = (SceneNode)child;
            node.Parent = this;
            children.Add(node);
            node.SetScene(Scene);
        }

        public void RemoveChild(ISceneNode child)
        {
            var node = (SceneNode)child;
            if (children.Remove(node))
            {
                node.Parent = null;
                node.SetScene(null);
            }
        }

        internal void SetScene(Scene scene)
        {
            Scene = scene;
            if (scene != null && Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
            foreach (var node in children.ToList())
            {
                node.SetScene(scene);
            }
        }

        public virtual void PreDraw(GameTime time, DefaultSceneGraphVisitor graphVisitor, IBaseMaterial lastMaterial)
        {
        }

        /// <summary>
        /// One frame of the node's own work, after PreDraw.
        /// </summary>
        protected virtual void Step()
        {
        }

        internal void Draw(GameTime time)
        {
            PreDraw(time, null, null);
            Step();
            foreach (var node in children.ToList())
            {
                if (node.Parent == this)
                {
                    node.Draw(time);
                }
            }
        }
    }

    public class Scene
    {
        public Scene()
        {
            Root = new SceneNode();
            Root.SetScene(this);
        }

        public SceneNode Root { get; private set; }

        public Camera GetCamera(string name)
        {
            return new Camera { Name = name };
        }

        public Vector3 ScreenToWorld(Camera camera, int x, int y)
        {
            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// The host's frame step.
        /// </summary>
        public void Draw(GameTime time)
        {
            Root.Draw(time);
        }
    }

    public class SpriteSheetAnimation
    {
        public SpriteSheetAnimation(string name, int frame) : this(name, frame, frame, false)
        {
        }

        public SpriteSheetAnimation(string name, int startFrame, int endFrame, bool loop) : this(name, startFrame, endFrame, loop, null)
        {
        }

        public SpriteSheetAnimation(string name, int startFrame, int endFrame, bool loop, string nextAnimation)
        {
            Name = name;
            StartFrame = startFrame;
            EndFrame = endFrame;
            Loop = loop;
            NextAnimation = nextAnimation;
        }

        public string Name { get; private set; }
        public int StartFrame { get; private set; }
        public int EndFrame { get; private set; }
        public bool Loop { get; private set; }
        public string NextAnimation { get; private set; }

        public int NumFrames
        {
            get { return EndFrame - StartFrame + 1; }
        }
    }

    public interface ISpriteAnimationData
    {
        List<SpriteSheetAnimation> Animations { get; }
    }

    public class SpriteAnimationData : ISpriteAnimationData
    {
        public SpriteAnimationData(int speed, IEnumerable<SpriteSheetAnimation> animations)
        {
            Animations = animations.ToList();
        }

        public List<SpriteSheetAnimation> Animations { get; private set; }
    }

    public class AnimatedSpriteNode : SceneNode
    {
        private SpriteSheetAnimation playing;

        public event EventHandler<EventArgs> AnimationCompleted;

        public AnimatedSpriteNode(ISpriteAnimationData animationData, string textureId, int frameWidth, int frameHeight)
        {
            AnimationData = animationData;
        }

        public AnimatedSpriteNode(ISpriteAnimationData animationData, string textureResPath, string textureAtlasResPath, string timelineDataResPath)
        {
            AnimationData = animationData;
        }

        public ISpriteAnimationData AnimationData { get; private set; }
        public string CurrentAnimation { get; private set; }
        public int CurrentFrame { get; private set; }
        public bool TextureAlphaEnabled { get; set; }
        public Renderer Renderer { get; } = new Renderer();

        public void Play(string animationName)
        {
            playing = AnimationData.Animations.First(a => a.Name == animationName);
            CurrentAnimation = animationName;
            CurrentFrame = playing.StartFrame;
        }

        public void Play(int animationIndex)
        {
            Play(AnimationData.Animations[animationIndex].Name);
        }

        protected override void Step()
        {
            if (playing == null)
            {
                return;
            }
            CurrentFrame++;
            if (CurrentFrame > playing.EndFrame)
            {
                if (playing.Loop)
                {
                    CurrentFrame = playing.StartFrame;
                    return;
                }
                playing = null;
                if (AnimationCompleted != null)
                {
                    AnimationCompleted(this, new AnimationiCompleteEventArgs { CompletedAnimation = CurrentAnimation });
                }
            }
        }
    }

    public class ParticleEffectNode : SceneNode
    {
        private int triggered;

        public event EventHandler Completed;

        public ParticleEffectNode(string effectResPath)
        {
        }

        public bool ParticlesFollowNode { get; set; }

        /// <summary>
        /// Starts a run; a run lasts one frame. Called from any thread.
        /// </summary>
        public void Trigger()
        {
            System.Threading.Interlocked.Increment(ref triggered);
        }

        protected override void Step()
        {
            if (System.Threading.Interlocked.Exchange(ref triggered, 0) > 0 && Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }
    }
}
